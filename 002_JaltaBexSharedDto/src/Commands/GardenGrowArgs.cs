/*
 * Grow command arguments: the garden id, slot number and plant id, plus the rewards pack for that
 * slot.
 */
using System;
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class GardenGrowArgs : CommandArgs
    {
        public string PlantId;
        public int SlotNumber;
        public string GardenId;
        public ObjectPack Rewards;
    }
}
