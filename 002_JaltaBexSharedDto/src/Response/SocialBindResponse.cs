using System;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// A social account bound to the player.
    /// </summary>
    [Serializable]
    public class SocialBindResponse : ResponseData
    {
    }
}
