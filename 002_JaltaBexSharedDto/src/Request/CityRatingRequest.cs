using System;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// Rows of the rating of the player's city, by place.
    /// </summary>
    [Serializable]
    public class CityRatingRequest
    {
        public int StartPlace;
        public int EndPlace;
    }
}
