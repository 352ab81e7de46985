using System;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// Where the locale file can be fetched.
    /// </summary>
    [Serializable]
    public class LocaleDataGetResponse : ResponseData
    {
        public string LocaleFileUrl;
    }
}
