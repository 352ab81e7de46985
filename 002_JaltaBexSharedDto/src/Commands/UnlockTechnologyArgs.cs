/*
 * Command arguments carrying the id of the technology to unlock.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class UnlockTechnologyArgs : CommandArgs
    {
        public string TechnologyId;
    }
}
