using System;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// A batch of commands accepted.
    /// </summary>
    [Serializable]
    public class BulkCommandResponse : ResponseData
    {
    }
}
