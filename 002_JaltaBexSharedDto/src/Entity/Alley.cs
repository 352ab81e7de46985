using System;
using System.Collections.Generic;

namespace JaltaBex.Shared.Dto.Entity
{
    /// <summary>
    /// Alley state with its hills. IsRewardTaked marks whether the alley reward was claimed.
    /// </summary>
    [Serializable]
    public class Alley
    {
        public string Id;
        public List<Hill> Hills;
        public bool IsRewardTaked;

        public Alley()
        {
            Hills = new List<Hill>();
        }
    }
}
