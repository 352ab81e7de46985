using System;
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// A rewarded ad watched.
    /// </summary>
    [Serializable]
    public class AdViewRequest
    {
        public AdRewardType RewardType;
    }
}
