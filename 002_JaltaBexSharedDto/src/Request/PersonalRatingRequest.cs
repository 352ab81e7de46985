using System;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// Rows of the players' rating, by place.
    /// </summary>
    [Serializable]
    public class PersonalRatingRequest
    {
        public int StartPlace;
        public int EndPlace;
    }
}
