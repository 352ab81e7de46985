using System;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// Where the static data of the given version can be fetched.
    /// </summary>
    [Serializable]
    public class StaticDataGetResponse : ResponseData
    {
        public string Version;
        public string Url;
    }
}
