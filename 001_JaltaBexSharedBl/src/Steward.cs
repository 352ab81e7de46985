/*
 * Moves reward packs into the player and takes price packs out of it. Rewards go to the wallet as
 * resources, to the booster keeper as boosters and to match-3 as bonus packs, while prices are
 * checked against and removed from the wallet. It holds only the player and reaches each subsystem
 * through it, so each call builds the subsystems it touches.
 */
using System;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Bl
{
    public class Steward
    {
        private readonly Player _player;

        public Steward(Player player)
        {
            _player = player;
        }

        public void TakeObjectPack(ObjectPack objectPack)
        {
            if (objectPack.Resources != null)
            {
                _player.Wallet.Add(objectPack.Resources);
            }

            if (objectPack.Boosters != null)
            {
                foreach (var amountObject in objectPack.Boosters)
                {
                    // Each unit of a booster amount becomes one UseBooster call with a fresh id.
                    // For example, Amount 3 of "b" with the counter at 7 uses ids b_8, b_9 and
                    // b_10, while an amount of zero or less does nothing.
                    for (int i = 0; i < amountObject.Amount; i++)
                    {
                        _player.BoosterKeeper.UseBooster(amountObject.ObjectId, _player.GetUniqueCount(amountObject.ObjectId));
                    }
                }
            }

            if (objectPack.Packs != null)
            {
                _player.Match3.AddBonusPacks(objectPack.Packs);
            }
        }

        public bool HasFreePlaceFor(ObjectPack objectPack)
        {
            // Only bonus packs can run out of room. Resources and boosters are never checked, and
            // null or empty packs always fit.
            if (!objectPack.Packs.IsNullOrEmpty() && !_player.Match3.CanTakeBonus(objectPack.Packs))
            {
                return false;
            }

            return true;
        }

        public void TakeObjectPack(StaticData.ObjectPack objectPack)
        {
            TakeObjectPack(objectPack.ToDto());
        }

        public bool EnoughtTo(PricePack pricePack)
        {
            // Only resources are compared, so a price pack with null resources always counts as
            // affordable.
            if (pricePack.Resources != null && !_player.Wallet.EnoughtTo(pricePack.Resources))
            {
                return false;
            }

            return true;
        }

        public void Spend(PricePack pricePack)
        {
            // The check comes first, so nothing is removed when the player is short.
            if (!EnoughtTo(pricePack))
            {
                throw new InvalidOperationException("Can't spend price pack. Does't have enough of items or resources.");
            }

            if (pricePack.Resources != null)
            {
                _player.Wallet.Remove(pricePack.Resources);
            }
        }
    }
}
