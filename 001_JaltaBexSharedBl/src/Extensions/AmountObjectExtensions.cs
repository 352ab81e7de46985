/*
 * Converts static amounts to DTOs, merges and checks lists of amounts, and puts a single amount
 * into the right part of an ObjectPack by looking up the object's static type. The Gold helpers
 * build a gold amount from a float or an int, and the int version goes through the float one.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaBex.Shared.StaticData;
using JaltaBex.Shared.StaticData.Types;
using AmountObject = JaltaBex.Shared.Dto.Entity.AmountObject;
using ObjectPack = JaltaBex.Shared.Dto.Entity.ObjectPack;

namespace JaltaBex.Shared.Bl.Extensions
{
    public static class AmountObjectExtensions
    {
        public static AmountObject ToDto(this StaticData.AmountObject amountObject)
        {
            // A new DTO is built on each call, so changing its Amount leaves the static record as
            // it was.
            return new AmountObject { ObjectId = amountObject.ObjectId, Amount = amountObject.Amount };
        }

        /// <summary>
        /// Merges both sequences into new objects, one per ObjectId, in first-seen order; (a,2) and
        /// (a,3) give (a,5).
        /// </summary>
        public static IEnumerable<AmountObject> Join(this IEnumerable<AmountObject> first, IEnumerable<AmountObject> second)
        {
            // Entries that share an ObjectId, in either sequence, are summed into one. GroupBy is
            // deferred, so the merge only runs when the result is enumerated.
            return first.Protect().Concat(second.Protect())
                .GroupBy(x => x.ObjectId)
                .Select(x => new AmountObject { ObjectId = x.Key, Amount = x.Sum(y => y.Amount) });
        }

        public static bool IsNullOrEmpty(this IEnumerable<AmountObject> amountObjects)
        {
            // Null and an empty sequence both count as empty. Any reads only the first element.
            return amountObjects == null || !amountObjects.Any();
        }

        /// <summary>
        /// Puts the amount into the part of a pack that its static type names; a resource is the
        /// default.
        /// </summary>
        public static ObjectPack ToObjectPack(this AmountObject amountObject, IStaticStorage staticStorage)
        {
            var pack = ObjectPack.Empty();
            var amounts = new[] { amountObject.Clone() };
            // The type is read from the static object with this id. Any type other than Booster,
            // Pack or Card lands in Resources.
            switch (staticStorage.Get<BaseObject>(amountObject.ObjectId).Type)
            {
                case StaticTypes.Booster:
                    pack.Boosters = amounts;
                    break;
                case StaticTypes.Pack:
                    pack.Packs = amounts;
                    break;
                case StaticTypes.Card:
                    pack.Cards = amounts;
                    break;
                default:
                    pack.Resources = amounts;
                    break;
            }
            return pack;
        }

        public static AmountObject Gold(this float amount)
        {
            return new AmountObject { ObjectId = StaticObjects.Gold.ToString(), Amount = amount };
        }

        public static AmountObject Gold(this int amount)
        {
            // The int becomes a float, so values above 2^24 lose precision. For example, 16777217
            // becomes 16777216.
            return ((float) amount).Gold();
        }
    }
}
