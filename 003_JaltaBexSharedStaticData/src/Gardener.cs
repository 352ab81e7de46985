using System;
using System.Xml.Serialization;

namespace JaltaBex.Shared.StaticData
{
    /// <summary>
    /// садовник
    /// </summary>
    [Serializable]
    public class Gardener: BaseObject
    {
        /// <summary>
        /// A fixed reward for watering, separate from the weighted GrowRewardTable.
        /// </summary>
        public ObjectPack WateringReward;

        public DropItem[] GrowRewardTable;

        /// <summary>
        /// A PricePack, so growing can cost several resources at once.
        /// </summary>
        public PricePack GrowPrice;

        /// <summary>
        /// after how many milliseconds will wate
        /// </summary>
        [XmlAttribute("wateringPeriod")]
        public long WateringPeriod;
    }
}
