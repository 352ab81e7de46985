using System;
using System.Collections.Generic;
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// Rows of the rating of the players of the player's city.
    /// </summary>
    [Serializable]
    public class CityRatingResponse : ResponseData
    {
        public List<PersonalRating> Ratings;
    }
}
