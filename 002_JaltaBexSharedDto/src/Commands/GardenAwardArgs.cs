/*
 * Command arguments addressing one numbered slot in a garden for the award step.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class GardenAwardArgs : CommandArgs
    {
        public string GardenId;
        public int SlotNumber;
    }
}
