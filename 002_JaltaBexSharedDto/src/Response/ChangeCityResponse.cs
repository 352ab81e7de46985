using System;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// The city changed.
    /// </summary>
    [Serializable]
    public class ChangeCityResponse : ResponseData
    {
    }
}
