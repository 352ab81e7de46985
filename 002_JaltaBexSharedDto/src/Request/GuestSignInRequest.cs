using System;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// A guest sign-in; a null Id asks for a new guest.
    /// </summary>
    [Serializable]
    public class GuestSignInRequest
    {
        public string Id;
        public string ClientVersion;
    }
}
