using System;
using System.Collections.Generic;
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// Rows of the players' rating.
    /// </summary>
    [Serializable]
    public class PersonalRatingResponse : ResponseData
    {
        public List<PersonalRating> Ratings;
    }
}
