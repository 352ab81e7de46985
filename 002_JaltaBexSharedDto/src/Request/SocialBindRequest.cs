using System;
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// Binds a social account to the player.
    /// </summary>
    [Serializable]
    public class SocialBindRequest
    {
        public SocialType Type;
        public string Id;
        public string Token;
    }
}
