using System;
using System.Collections.Generic;
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// Rows of the cities' rating, and the row of the player's own city.
    /// </summary>
    [Serializable]
    public class WorldRatingResponse : ResponseData
    {
        public List<WorldRating> Ratings;
        public WorldRating OwnCity;
    }
}
