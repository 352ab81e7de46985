using System;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// Discards the augmented reality reward.
    /// </summary>
    [Serializable]
    public class AgumentRealityDiscardRequest
    {
    }
}
