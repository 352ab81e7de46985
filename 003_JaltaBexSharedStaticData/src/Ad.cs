using System;
using System.Xml.Serialization;

namespace JaltaBex.Shared.StaticData
{
    /// <summary>
    /// Ad settings. The int fields are read from XML attributes, while GoldReward and
    /// AdBonusRewardTable have no XmlAttribute and so are read from child elements.
    /// </summary>
    [Serializable]
    public class Ad
    {
        /// <summary>
        /// Пауза между просмотрами рекламы после уровня Match3 в секундах
        /// </summary>
        [XmlAttribute("match3LiveCooldown")]
        public int Match3LiveCooldown;

        /// <summary>
        /// Количество жизней, которые выдает реклама после уровня Match3
        /// </summary>
        [XmlAttribute("match3LiveCount")]
        public int Match3LiveCount;

        /// <summary>
        /// Пауза между наградами за просмотр рекламы за результаты Match3
        /// </summary>
        [XmlAttribute("goldCooldown")]
        public int GoldCooldown;

        /// <summary>
        /// Награда за просмотр рекламы
        /// </summary>
        public ObjectPack GoldReward;

        /// <summary>
        /// Минимальный уровень тройки который дает бонусы в рекламе
        /// </summary>
        [XmlAttribute("match3MinBonusLevel")]
        public int Match3MinBonusLevel;

        /// <summary>
        /// The ad bonus drop table. Each DropItem carries its own Weight and an optional MaxAmount.
        /// </summary>
        public DropItem[] AdBonusRewardTable;
    }
}
