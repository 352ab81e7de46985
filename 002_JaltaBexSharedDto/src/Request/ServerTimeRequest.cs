using System;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// Asks for the server clock.
    /// </summary>
    [Serializable]
    public class ServerTimeRequest
    {
    }
}
