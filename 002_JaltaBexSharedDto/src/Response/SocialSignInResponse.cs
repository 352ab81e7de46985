using System;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// The signature that authorises the calls.
    /// </summary>
    [Serializable]
    public class SocialSignInResponse : ResponseData
    {
        public string Signature;
    }
}
