/*
 * Leaderboard entry: a place, a point total and an optional previous place.
 */
using System;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class Rating
    {
        public int Place;
        public float Points;
        public int? PreviusPlace;
    }
}
