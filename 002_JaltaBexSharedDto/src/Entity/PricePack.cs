/*
 * A price expressed as an array of resource amounts. Empty gives a zero-length array. Create wraps
 * a single amount, so a null argument gives a one-element array that holds null.
 */
using System;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class PricePack
    {
        public AmountObject[] Resources;

        public static PricePack Empty()
        {
            return new PricePack
            {
                Resources = new AmountObject[0]
            };
        }
        
        public static PricePack Create(AmountObject amountObject)
        {
            return new PricePack
            {
                Resources = new[] { amountObject }
            };
        }
    }
}
