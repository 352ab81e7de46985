using System;
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// The player's stored profile.
    /// </summary>
    [Serializable]
    public class ProfileGetResponse : ResponseData
    {
        public Profile Profile;
    }
}
