/*
 * Works directly on the resource list passed in; the list is not copied. Gold and Stars sum the
 * entries with their id. Seeds sums the entries whose static resource has the Seed subtype. Add
 * and Remove both run through Change, which records the three totals, applies the edit, then
 * raises the event for each total that differs and passes the new total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaBex.Shared.StaticData;
using JaltaBex.Shared.StaticData.Types;
using AmountObject = JaltaBex.Shared.Dto.Entity.AmountObject;

namespace JaltaBex.Shared.Bl
{
    /// <summary>
    /// The player's resources, kept in the player data's list. Seeds are every resource whose
    /// static subtype is Seed.
    /// </summary>
    public class Wallet
    {
        private readonly IStaticStorage _staticStorage;
        private readonly List<AmountObject> _resources;

        /// <summary>
        /// Each event starts with an empty handler, so Change can invoke it without a null check.
        /// </summary>
        public event Action<Wallet, float> OnGoldChange = (w, a) => { };
        public event Action<Wallet, float> OnSeedsChange = (w, a) => { };
        public event Action<Wallet, float> OnStarsChange = (w, a) => { };

        public Wallet(IStaticStorage staticStorage, List<AmountObject> resources, Player player)
        {
            _staticStorage = staticStorage;
            _resources = resources;
        }

        public float Gold => AmountOf(StaticObjects.Gold.ToString());

        public float Stars => AmountOf(StaticObjects.Stars.ToString());

        public float Seeds => _resources
            .Where(x => _staticStorage.StaticData.Resources.Any(r => r.Id == x.ObjectId && r.IsSubtypeOf(StaticSubtypes.Seed)))
            .Sum(x => x.Amount);

        private float AmountOf(string objectId)
        {
            return _resources.Where(x => x.ObjectId == objectId).Sum(x => x.Amount);
        }

        public bool EnoughtTo(params AmountObject[] amountObjects)
        {
            // Amounts for the same id are summed before comparing. Paying (gold,5) and (gold,7)
            // needs 12 gold, not 7.
            return amountObjects.GroupBy(x => x.ObjectId).All(x => AmountOf(x.Key) >= x.Sum(y => y.Amount));
        }

        public void Add(params AmountObject[] amountObjects)
        {
            Change(() =>
            {
                foreach (var amountObject in amountObjects)
                {
                    // Only the first entry with a matching id is increased. An id not yet held is
                    // appended as a clone of the argument.
                    var resource = _resources.FirstOrDefault(x => x.ObjectId == amountObject.ObjectId);
                    if (resource != null)
                        resource.Amount += amountObject.Amount;
                    else
                        _resources.Add(amountObject.Clone());
                }
            });
        }

        /// <summary>
        /// Removes nothing unless every amount can be paid.
        /// </summary>
        public void Remove(params AmountObject[] amountObjects)
        {
            if (!EnoughtTo(amountObjects))
                throw new InvalidOperationException("Not enought resources to remove");

            Change(() =>
            {
                foreach (var amountObject in amountObjects)
                {
                    // An id absent from the wallet is skipped. AmountOf gives 0 for it, so only a
                    // zero or negative amount of it gets past EnoughtTo.
                    var resource = _resources.FirstOrDefault(x => x.ObjectId == amountObject.ObjectId);
                    if (resource != null)
                        resource.Amount -= amountObject.Amount;
                }
            });
        }

        private void Change(System.Action change)
        {
            // The totals are taken before the edit so they can be compared after it. The events
            // then fire in the order gold, seeds, stars.
            var gold = Gold;
            var seeds = Seeds;
            var stars = Stars;
            change();
            if (gold != Gold) OnGoldChange(this, Gold);
            if (seeds != Seeds) OnSeedsChange(this, Seeds);
            if (stars != Stars) OnStarsChange(this, Stars);
        }
    }
}
