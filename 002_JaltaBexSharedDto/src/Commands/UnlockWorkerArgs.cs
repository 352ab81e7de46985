/*
 * Command arguments carrying the id of the worker to unlock.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class UnlockWorkerArgs : CommandArgs
    {
        public string WorkerId;
    }
}
