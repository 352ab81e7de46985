using System;

namespace JaltaBex.Shared.Dto.Entity
{
    /// <summary>
    /// When each kind of rewarded ad was last seen; null means never.
    /// </summary>
    [Serializable]
    public class AdViewHistory
    {
        public DateTime? GoldLastSeenTime;
        public DateTime? Match3LiveLastSeenTime;
    }
}
