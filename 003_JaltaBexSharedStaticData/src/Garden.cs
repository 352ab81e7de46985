/*
 * A garden entry with an ObjectPack reward and a slot count read from the countSlots attribute.
 */
using System;
using System.Xml.Serialization;

namespace JaltaBex.Shared.StaticData
{
    /// <summary>
    /// сад
    /// </summary>
    [Serializable]
    public class Garden: BaseObject
    {
        public ObjectPack Reward;

        [XmlAttribute("countSlots")]
        public int CountSlots;
    }
}
