using System;
using System.Collections.Generic;

namespace JaltaBex.Shared.Dto.Entity
{
    /// <summary>
    /// Running boosters and the rewards left by expired ones.
    /// </summary>
    [Serializable]
    public class BoosterContainer
    {
        public List<Booster> Boosters;
        public List<Booster> Rewards;

        public BoosterContainer()
        {
            Boosters = new List<Booster>();
            Rewards = new List<Booster>();
        }
    }
}
