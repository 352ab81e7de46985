using System;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// The cities of a country, named in a language.
    /// </summary>
    [Serializable]
    public class CitiesByCountryRequest
    {
        public string CountryIso3;
        public int Language;
    }
}
