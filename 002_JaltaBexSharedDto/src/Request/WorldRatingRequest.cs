using System;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// Rows of the cities' rating, by place.
    /// </summary>
    [Serializable]
    public class WorldRatingRequest
    {
        public int StartPlace;
        public int EndPlace;
    }
}
