using System;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// When the rewarded ad view was recorded.
    /// </summary>
    [Serializable]
    public class AdViewResponse : ResponseData
    {
        public DateTime EventTime;
    }
}
