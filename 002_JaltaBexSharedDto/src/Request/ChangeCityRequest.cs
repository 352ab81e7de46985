using System;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// A new city.
    /// </summary>
    [Serializable]
    public class ChangeCityRequest
    {
        public string CityId;
    }
}
