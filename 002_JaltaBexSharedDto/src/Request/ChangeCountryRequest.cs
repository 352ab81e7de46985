using System;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// A new country.
    /// </summary>
    [Serializable]
    public class ChangeCountryRequest
    {
        public string Country;
    }
}
