/*
 * A shop entry that pairs a purchase with a Match3 level number attribute.
 */
using System;
using System.Xml.Serialization;

namespace JaltaBex.Shared.StaticData
{ 
    [Serializable]
    public class ShopPack: BaseObject
    {
        [XmlAttribute("match3Level")]
        public int Match3Level;

        public Purchase Purchase;
    }
}
