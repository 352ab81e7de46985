using System;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// A new nickname.
    /// </summary>
    [Serializable]
    public class ChangeNicknameRequest
    {
        public string Nickname;
    }
}
