using System;
using System.Collections.Generic;
using System.Linq;

namespace JaltaBex.Shared.Dto.Entity
{
    /// <summary>
    /// Cards of one collection with the amount held of each.
    /// </summary>
    [Serializable]
    public class CardCollection
    {
        public string Id;
        public List<AmountObject> Cards;
        public bool IsRewardTaked;

        public CardCollection()
        {
            Cards = new List<AmountObject>();
        }

        /// <summary>
        /// Collected once at least one of every card is held.
        /// </summary>
        public bool IsCollected => Cards.All(x => x.Amount > 0);
    }
}
