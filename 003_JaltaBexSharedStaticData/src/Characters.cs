/*
 * Describes characters that can be fed: how much fullness one feed adds, a hunger cooldown, bonus
 * drop chances and a feed price. Also holds global feeding settings and a fullness scale of three
 * stages, each with a color and a numeric min–max band.
 */
using System;
using System.Xml.Serialization;

namespace JaltaBex.Shared.StaticData
{
    [Serializable]
    public class Character : BaseObject
    {
        public RangeAmount FullnesForOneFeed;

        [XmlAttribute("hangryCooldown")]
        public int HangryCooldown;

        [XmlAttribute("fullnesBonusChance")]
        public double FullnesBonusChance;

        public DropItem[] FullnesBonusItems;

        [XmlAttribute("fullnesMatch3LiveBonusChance")]
        public double FullnesMatch3LiveBonusChance;

        public DropItem[] FullnesMatch3LiveBonusItems;

        public RangeAmountObject FeedPrice;
    }

    [Serializable]
    public class CharacterFeeding
    {
        /// <summary>
        /// В секундах время через которое Голодный Хоббит переходит в состояние сытый
        /// </summary>
        [XmlAttribute("cooldown")]
        [Obsolete("Неактуально теперь у каждого персонажа свое")]
        public int Cooldown;

        [Obsolete("Неактуально так как теперь у каждого персонажа своя награда. Будет выпилено.")]
        public ObjectPack FirstTimeReward;

        [Obsolete("Неактуально у каждого персонажа своя таблица лута. Будет выпилено.")]
        public ObjectPack Reward;


        /// <summary>
        /// Unlike the other fields here, it has no XmlAttribute, so XmlSerializer reads and writes
        /// it as a child element.
        /// </summary>
        public int FullnesBonusCooldown;
    }

    [Serializable]
    public class FullnessScale
    {
        /// <summary>
        /// There are exactly three fixed stages rather than a list, and each stage's MinValue and
        /// MaxValue are doubles, so the bands can be fractional.
        /// </summary>
        public FullnesScaleStage Red;
        public FullnesScaleStage Yellow;
        public FullnesScaleStage Green;
    }

    [Serializable]
    public class FullnesScaleStage
    {
        [XmlAttribute("id")]
        public string Id;

        [XmlAttribute("color")]
        public string Color;

        [XmlAttribute("minValue")]
        public double MinValue;

        [XmlAttribute("maxValue")]
        public double MaxValue;
    }
}
