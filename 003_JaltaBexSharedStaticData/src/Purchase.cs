/*
 * A Production whose product amount is paid for with the Cost price pack.
 */
using System;

namespace JaltaBex.Shared.StaticData
{ 
    [Serializable]
    public class Purchase : Production
    {
        public PricePack Cost;
    }
}
