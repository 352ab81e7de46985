using System;
using System.Collections.Generic;
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// The countries to choose from.
    /// </summary>
    [Serializable]
    public class CountryResponse : ResponseData
    {
        public List<Country> Countries;
    }
}
