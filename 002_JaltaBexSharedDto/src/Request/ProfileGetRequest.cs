using System;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// Asks for the player's profile.
    /// </summary>
    [Serializable]
    public class ProfileGetRequest
    {
    }
}
