using System;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// Asks for the current augmented reality try.
    /// </summary>
    [Serializable]
    public class AgumentRealityRequest
    {
    }
}
