/*
 * A price given as a list of resource amounts, possibly several at once.
 */
using System;
using System.Xml.Serialization;

namespace JaltaBex.Shared.StaticData
{ 
    [Serializable]
    public class PricePack
    {
        public AmountObject[] Resources;
    }
}
