/*
 * Command arguments addressing one numbered slot in the garden to plant in.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class GardenPlantArgs : CommandArgs
    {
        public string GardenId;
        public int SlotNumber;
    }
}
