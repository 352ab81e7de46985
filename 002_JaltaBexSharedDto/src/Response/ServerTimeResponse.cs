using System;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// The server clock and how fast game time runs against it.
    /// </summary>
    [Serializable]
    public class ServerTimeResponse : ResponseData
    {
        public DateTime ServerTime;
        public float Speed;
    }
}
