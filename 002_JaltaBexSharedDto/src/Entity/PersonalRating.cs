/*
 * Tree rating entry that adds the player's city.
 */
using System;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class PersonalRating : TreeRating
    {
        public string City;
    }
}
