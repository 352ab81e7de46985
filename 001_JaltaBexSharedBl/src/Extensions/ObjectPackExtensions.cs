/*
 * Converts static-data object packs to their DTO form, and tests or merges DTO packs across four
 * categories: resources, boosters, packs and cards.
 */
using System.Linq;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData;

namespace JaltaBex.Shared.Bl.Extensions
{
    public static  class ObjectPackExtensions
    {
        public static Dto.Entity.ObjectPack ToDto(this StaticData.ObjectPack objectPack)
        {
            // A null source gives a null DTO, not an empty one.
            if (objectPack == null)
                return null;

            return new Dto.Entity.ObjectPack
            {
                Boosters = objectPack.Boosters.Protect().Select(x => x.ToDto()).ToArray(),
                Packs = objectPack.Packs.Protect().Select(x => x.ToDto()).ToArray(),
                Resources = objectPack.Resources.Protect().Select(x => x.ToDto()).ToArray(),
                Cards = objectPack.Cards.Protect().Select(x => x.ToDto()).ToArray()
            };
        }

        /// <summary>
        /// A pack is empty when no entry in any category has a positive amount, so a pack holding
        /// only zero or negative amounts is empty.
        /// </summary>
        public static bool IsNullOrEmpty(this Dto.Entity.ObjectPack objectPack)
        {
            if (objectPack == null)
                return true;

            return !objectPack.Resources.Protect().Any(x => x.Amount > 0) &&
                   !objectPack.Boosters.Protect().Any(x => x.Amount > 0) &&
                   !objectPack.Packs.Protect().Any(x => x.Amount > 0) &&
                   !objectPack.Cards.Protect().Any(x => x.Amount > 0);
        }

        public static Dto.Entity.ObjectPack Join(this Dto.Entity.ObjectPack objectPack, params Dto.Entity.ObjectPack[] objectPacks)
        {
            // With a non-null first pack, the merge writes into that pack itself, so the caller's
            // object changes. Only a null first pack starts from ObjectPack.Empty().
            var result = objectPack == null ? Dto.Entity.ObjectPack.Empty() : objectPack;

            foreach (var pack in objectPacks.Protect())
            {
                if (pack == null)
                    continue;

                // Each category is merged on its own, and null packs in the list are skipped.
                result.Resources = result.Resources.Join(pack.Resources).ToArray();
                result.Boosters = result.Boosters.Join(pack.Boosters).ToArray();
                result.Packs = result.Packs.Join(pack.Packs).ToArray();
                result.Cards = result.Cards.Join(pack.Cards).ToArray();
            }

            return result;
        }
    }
}
