using System;
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// Unbinds a social account from the player.
    /// </summary>
    [Serializable]
    public class SocialUnbindRequest
    {
        public SocialType Type;
    }
}
