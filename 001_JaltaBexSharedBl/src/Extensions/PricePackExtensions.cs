/*
 * Price pack helpers: an emptiness test and a conversion from static data to DTO, with null
 * mapping to null.
 */
using System.Linq;
using JaltaBex.Shared.StaticData;

namespace JaltaBex.Shared.Bl.Extensions
{
    public static  class PricePackExtensions
    {
        public static bool IsNullOrEmpty(this Dto.Entity.PricePack pricePack)
        {
            if (pricePack == null)
                return true;

            // Only resources are checked, so a price whose resources all have zero or negative
            // amounts counts as empty.
            return !pricePack.Resources.Protect().Any(x => x.Amount > 0);
        }

        public static Dto.Entity.PricePack ToDto(this PricePack pricePack)
        {
            if (pricePack == null)
                return null;

            return new Dto.Entity.PricePack
            {
                Resources = pricePack.Resources.Protect().Select(x => x.ToDto()).ToArray()
            };
        }
    }
}
