using System;
using JaltaBex.Shared.Dto.Commands;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// A batch of the commands registered on the client.
    /// </summary>
    [Serializable]
    public class BulkCommandRequest
    {
        public CommandData[] Commands;
        public string ClientStaticDataVersion;
        public string ClientVersion;
    }
}
