/*
 * Abstract base for numbered levels, each with an upgrade price; Match3Level derives from it.
 */
using System;
using System.Xml.Serialization;

namespace JaltaBex.Shared.StaticData
{
    [Serializable]
    public abstract class ObjectLevel
    { 
        [XmlAttribute("level")]
        public int Level;

        public PricePack UpgradePrice;
    }
}
