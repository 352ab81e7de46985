using System;
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// A sign-in with a social account.
    /// </summary>
    [Serializable]
    public class SocialSignInRequest
    {
        public SocialType Type;
        public string Id;
        public string Token;
        public object GameCenterAuths;
    }
}
