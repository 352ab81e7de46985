using System;

namespace JaltaBex.Shared.Dto
{
    /// <summary>
    /// Base type for the data that a server response carries.
    /// </summary>
    [Serializable]
    public class ResponseData
    {
    }
}
