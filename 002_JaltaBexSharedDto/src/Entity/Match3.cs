using System;
using System.Collections.Generic;

namespace JaltaBex.Shared.Dto.Entity
{
    /// <summary>
    /// Match3 state: lives, the level reached, the running game and the bonus packs held.
    /// </summary>
    [Serializable]
    public class Match3
    {
        public int Lives;
        public int Level;
        public bool InGame;
        public DateTime? TimeToNextLive;
        public DateTime ActualTime;
        public Match3Stats Stats;
        public List<AmountObject> BonusPacks;

        public Match3()
        {
            BonusPacks = new List<AmountObject>();
        }
    }
}
