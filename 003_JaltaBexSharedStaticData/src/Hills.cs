/*
 * Defines the park layout below Park: alleys hold hills, and hills hold slots and visual stages,
 * with each level carrying its own reward and order number. Also holds boosters, a shared hunger
 * period, and the weighted drop items used by drop tables across the static data.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using JaltaBex.Shared.StaticData.Hills;

namespace JaltaBex.Shared.StaticData
{
    [Serializable]
    public class Alley
    {
        [XmlAttribute("id")]
        public string Id;

        [XmlAttribute("comingSoon")]
        public bool ComingSoon;

        [XmlAttribute("backgroundId")]
        public string BackgroundId;

        [XmlAttribute("backgroundM3Id")]
        public int BackgroundM3Id;

        public ObjectPack Reward;

        public List<Hill> Hills;

        [XmlAttribute("number")]
        public int Number;
    }

    [Serializable]
    public class Booster : BaseObject
    {
        [XmlAttribute("duration")]
        public int Duration;

        [XmlAttribute("valueType")]
        public BoosterValueType ValueType;

        [XmlAttribute("Value")]
        public float Value;

        public ObjectPack Reward;
    }

    [Serializable]
    public class Hill
    {
        [XmlAttribute("id")]
        public string Id;

        public List<Slot> Slots;

        public List<VisualStage> Stages;

        public ObjectPack Reward;

        [XmlAttribute("number")]
        public int Number;
    }

    [Serializable]
    public class CommonHill
    {
        [XmlAttribute("hangryPeriodMin")]
        public int HangryPeriodMin;
    }

    /// <summary>
    /// MaxAmount stays an element, because XmlSerializer cannot map a nullable float to an
    /// attribute.
    /// </summary>
    [Serializable]
    public class DropItem : AmountObject
    {
        public float? MaxAmount;

        [XmlAttribute("weight")]
        public float Weight;
    }

    /// <summary>
    /// A drop entry that nests further DropItems, so drop tables can go two or more levels deep.
    /// </summary>
    [Serializable]
    public class MultiDropItem : DropItem
    {
        public DropItem[] DropItems;
    }
}
