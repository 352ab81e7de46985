using System;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// The country changed.
    /// </summary>
    [Serializable]
    public class ChangeCountryResponse : ResponseData
    {
    }
}
