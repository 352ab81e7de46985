using System;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// A new augmented reality try, with the time of the last free one.
    /// </summary>
    [Serializable]
    public class AgumentRealityTryResponse : AgumentRealityResponse
    {
        public DateTime? LastFreeTryTime;
    }
}
