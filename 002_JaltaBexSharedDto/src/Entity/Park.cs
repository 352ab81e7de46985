/*
 * Park record holding its id, its alleys and a reward-taken flag; the constructor starts Alleys as
 * an empty list.
 */
using System;
using System.Collections.Generic;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class Park
    {
        public string Id;
        public List<Alley> Alleys;
        public bool IsRewardTaked;

        public Park()
        {
            Alleys = new List<Alley>();
        }
    }
}
