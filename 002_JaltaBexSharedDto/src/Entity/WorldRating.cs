/*
 * Rating entry that adds a city name.
 */
using System;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class WorldRating : Rating
    {
        public string City;
    }
}
