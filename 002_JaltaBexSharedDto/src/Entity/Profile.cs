/*
 * Account-level record linking a user id and last login time to a Player; AugumentFreeTryTime is
 * null when unset.
 */
using System;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class Profile
    {
        public string UserId;
        public DateTime LastLoginTime;
        public Player Player;

        public DateTime? AugumentFreeTryTime;
    }
}
