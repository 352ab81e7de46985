using System;

namespace JaltaBex.Shared.Dto.Response.Ep
{
    /// <summary>
    /// The entry point answer; its operation state travels in the body.
    /// </summary>
    [Serializable]
    public class EntryPointResponse : ResponseData
    {
        public EntryPointOperationState OperationState;
    }
}
