using System;
using System.Xml.Serialization;

namespace JaltaBex.Shared.StaticData
{
    /// <summary>
    /// Диапазон даныых
    /// </summary>
    [Serializable]
    public class RangeAmount
    {
        /// <summary>
        /// Минимальный размер
        /// </summary>
        [XmlAttribute("minAmount")]
        public float MinAmount;

        /// <summary>
        /// The upper end of the range. Keeping it at or above MinAmount is left to the data.
        /// </summary>
        [XmlAttribute("maxAmount")]
        public float MaxAmount;
    }

    /// <summary>
    /// Объект с диапазоном количества
    /// </summary>
    [Serializable]
    public class RangeAmountObject : AmountObject
    {
        /// <summary>
        /// Adds only a lower bound to the inherited AmountObject.
        /// </summary>
        [XmlAttribute("minAmount")]
        public float MinAmount;
    }
}
