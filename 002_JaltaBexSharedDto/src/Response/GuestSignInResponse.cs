using System;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// The guest id to reuse next time and the signature that authorises the calls.
    /// </summary>
    [Serializable]
    public class GuestSignInResponse : ResponseData
    {
        public string GuestId;
        public string Signature;
    }
}
