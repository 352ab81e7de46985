/*
 * Command arguments carrying the id of the worker whose level is raised.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class UpgradeWorkerLevelArgs : CommandArgs
    {
        public string WorkerId;
    }
}
