using System;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// Asks for a new augmented reality try.
    /// </summary>
    [Serializable]
    public class AgumentRealityTryRequest
    {
    }
}
