/*
 * A reward bundle made of four amount-object arrays: resources, boosters, packs and cards. Empty
 * gives each array zero length. AddResources merges entries into Resources by ObjectId and changes
 * none of the other arrays.
 */
using System;
using System.Linq;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class ObjectPack
    {
        public AmountObject[] Resources;
        public AmountObject[] Boosters;
        public AmountObject[] Packs;
        public AmountObject[] Cards;

        public static ObjectPack Empty()
        {
            return new ObjectPack
            {
                Resources = new AmountObject[0],
                Boosters = new AmountObject[0],
                Packs = new AmountObject[0],
                Cards = new AmountObject[0]
            };
        }

        public void AddResources(params AmountObject[] resources)
        {
            // A null or empty argument leaves the pack unchanged.
            if (resources == null || !resources.Any()) return;

            foreach (var resource in resources)
            {
                if (resource == null)
                {
                    continue;
                }

                // When an entry with the same ObjectId exists, its Amount is increased in place;
                // for example, 5 plus 3 becomes 8.
                var existingResource = Resources.FirstOrDefault(x => x.ObjectId == resource.ObjectId);
                if (existingResource != null)
                {
                    existingResource.Amount += resource.Amount;
                }
                else
                {
                    // An unmatched id grows the array by one and stores resource.Clone() instead
                    // of the argument object. A later entry with the same id in the same call then
                    // merges into that stored entry.
                    Array.Resize(ref Resources, Resources.Length + 1);
                    Resources[Resources.Length - 1] = resource.Clone();
                }
            }
        }
    }
}
