/*
 * Rating entry that adds a tree id and a nickname; PersonalRating extends it.
 */
using System;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class TreeRating : Rating
    {
        public string TreeId;
        public string Nickname;
    }
}
