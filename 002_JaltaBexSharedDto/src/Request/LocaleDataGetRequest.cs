using System;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// The locale of a language.
    /// </summary>
    [Serializable]
    public class LocaleDataGetRequest
    {
        public int LanguageId;
    }
}
