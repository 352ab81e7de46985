using System;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// Claims the augmented reality reward.
    /// </summary>
    [Serializable]
    public class AgumentRealityClaimRequest
    {
    }
}
