using System;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// The nickname changed.
    /// </summary>
    [Serializable]
    public class ChangeNicknameResponse : ResponseData
    {
    }
}
