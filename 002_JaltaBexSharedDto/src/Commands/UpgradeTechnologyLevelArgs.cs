/*
 * Command arguments carrying the id of the technology whose level is raised.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class UpgradeTechnologyLevelArgs : CommandArgs
    {
        public string TechnologyId;
    }
}
