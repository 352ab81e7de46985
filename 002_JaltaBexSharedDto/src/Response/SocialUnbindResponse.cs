using System;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// A social account unbound from the player.
    /// </summary>
    [Serializable]
    public class SocialUnbindResponse : ResponseData
    {
    }
}
