/*
 * Names a single product amount; Purchase extends it with a cost.
 */
using System;

namespace JaltaBex.Shared.StaticData
{ 
    [Serializable]
    public class Production
    {
        public AmountObject Product;
    }
}
