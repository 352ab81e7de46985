using System;
using System.Xml.Serialization;
using JaltaBex.Shared.StaticData.Attributes;

namespace JaltaBex.Shared.StaticData
{
    /// <summary>
    /// Root element "StaticData". Members without XmlAttribute, including Version, are child
    /// elements, not attributes.
    /// </summary>
    [Serializable]
    [XmlRoot("StaticData")]
    public class StaticData
    {
        /// <summary>
        /// Версия контента
        /// </summary>
        public string Version;

        /// <summary>
        /// The price for changing a nickname. It can list several resources.
        /// </summary>
        public PricePack ChangeNicknamePrice;

        /// <summary>
        /// время вопросительного знака в секундах
        /// </summary>
        [XmlAttribute("questEmotionCooldown")]
        public int QuestEmotionCooldown;

        /// <summary>
        /// Стадии дерева города
        /// </summary>
        public CityTreeStage[] CityTreeStages;
        /// <summary>
        /// Ресурсы
        /// </summary>
        [StaticObject]
        public Resource[] Resources;

        /// <summary>
        /// Пакеты ресурсов в магазине
        /// </summary>
        [StaticObject]
        public ShopPack[] ShopPacks;
 
        /// <summary>
        /// Уровни Match3
        /// </summary>
        public Match3 Match3;

        /// <summary>
        /// Паки со смешанными ресурсами (используеся для стартового пака)
        /// </summary>
        [StaticObject]
        public Pack[] Packs;

        /// <summary>
        /// Бусты
        /// </summary>
        [StaticObject]
        public Booster[] Boosters;

        /// <summary>
        /// Опции AgumentReality(ради бога не указывайте Table)
        /// </summary>
        public AgumentReality AgumentReality;

        /// <summary>
        /// Бонусы из рации
        /// </summary>
        [StaticObject]
        public Match3Bonus[] Match3Bonuses;

        /// <summary>
        /// Иноаппы для покупки реала
        /// </summary>
        [StaticObject]
        public Inapp[] Inapps;

        /// <summary>
        /// стартовый пак после установки. обратите внимание, что этот бонус тянется после первого выброса трубы. тут лишь то, что накладывает в первом баланс
        /// </summary>
        public ObjectPack StartPack;

        /// <summary>
        /// парки
        /// </summary>
        [StaticObject]
        public Park[] Parks;

        /// <summary>
        /// сады
        /// </summary>
        [StaticObject]
        public Garden[] Gardens;

        /// <summary>
        /// растения
        /// </summary>
        [StaticObject]
        public GardenPlant[] Plants;

        /// <summary>
        /// садовник
        /// </summary>
        [StaticObject]
        public Gardener Gardener;

        /// <summary>
        /// альбомы карточек
        /// </summary>
        [StaticObject]
        public Album [] Albums;
        
        /// <summary>
        /// карточки в альбоме карточек
        /// </summary>
        [StaticObject]
        public Card[] Cards; 
        
        /// <summary>
        /// Each emotion may name its actors. An empty actor list is left out when writing.
        /// </summary>
        [StaticObject]
        public Emotion[] Emotions;

        /// <summary>
        /// обучающие сценарии
        /// </summary>
        [StaticObject]
        public TutorialScene[] TutorialScenes;
        /// <summary>
        /// реклама
        /// </summary>
        public Ad Ad;

        /// <summary>
        /// Most members of CharacterFeeding are Obsolete. Cooldowns and bonus tables for each
        /// character sit on the Character entries.
        /// </summary>
        public CharacterFeeding CharacterFeeding;

        /// <summary>
        /// One set of fullness stages shared by all characters.
        /// </summary>
        public FullnessScale FullnessScale;

        /// <summary>
        /// Per-character feeding data, which replaces the obsolete fields in CharacterFeeding.
        /// </summary>
        [StaticObject]
        public Character[] Characters;
    }
}
