using System;
using System.Xml.Serialization;

namespace JaltaBex.Shared.StaticData
{
    /// <summary>
    /// Weight here is an int, unlike the float Weight on DropItem.
    /// </summary>
    [Serializable]
    public class GardenPlant : BaseObject
    {
        /// <summary>
        /// wight is the coefficient of chance to appear.
        /// if 0 is that this plant with no drop 
        /// </summary>
        [XmlAttribute("weight")]
        public int Weight;
    }
}
