using System;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// The static data in a format, and the version the client holds.
    /// </summary>
    [Serializable]
    public class StaticDataGetRequest
    {
        public DataFormat Format;
        public string CurrentVersion;
    }
}
