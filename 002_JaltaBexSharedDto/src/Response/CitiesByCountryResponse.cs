using System;
using System.Collections.Generic;
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// The cities of a country.
    /// </summary>
    [Serializable]
    public class CitiesByCountryResponse : ResponseData
    {
        public List<City> Cities;
    }
}
