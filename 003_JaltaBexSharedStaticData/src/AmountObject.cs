using System;
using System.Xml.Serialization;

namespace JaltaBex.Shared.StaticData
{
    /// <summary>
    /// An object id with an amount, read from the objectId and amount attributes.
    /// </summary>
    [Serializable]
    public class AmountObject
    {
        [XmlAttribute("objectId")]
        public string ObjectId;

        [XmlAttribute("amount")]
        public float Amount;
    }
}
