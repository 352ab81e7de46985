using System;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// The augmented reality reward claimed.
    /// </summary>
    [Serializable]
    public class AgumentRealityClaimResponse : ResponseData
    {
    }
}
