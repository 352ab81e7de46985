/*
 * Holds the XML settings for the AgumentReality feature: a cooldown, a multi-item drop table, a
 * Match3 level, and a first-time character with its reward. It also defines option types that
 * share a drop table.
 */
using System;
using System.Xml.Serialization;

namespace JaltaBex.Shared.StaticData
{
    [Serializable]
    public class AgumentReality
    {
        [XmlAttribute("cooldown")]
        public int Cooldown;

        public MultiDropItem[] DropTable;

        [XmlAttribute("match3Level")]
        public int Match3Level;

        [XmlAttribute("firstTimeCharacther")]
        public string FirstTimeCharacther;

        public ObjectPack FirstTimeReward;
    }

    /// <summary>
    /// Abstract, so only FreeOption and CostOption can be created.
    /// </summary>
    [Serializable]
    public abstract class AgumentRealityOption
    {
        public DropItem[] DropTable;
    }

    [Serializable]
    public class FreeOption : AgumentRealityOption
    {
        [XmlAttribute("cooldown")]
        public int Cooldown;

        /// <summary>
        /// A list of prices, unlike CostOption, which has a single TurnPrice.
        /// </summary>
        public PricePack[] ExtraTurnPrices;
    }

    [Serializable]
    public class CostOption : AgumentRealityOption
    {
        public PricePack TurnPrice;
    }
}
