/*
 * Command arguments carrying the id of the building to unlock.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class UnlockBuildingArgs : CommandArgs
    {
        public string BuildingId;
    }
}
