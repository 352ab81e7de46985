using System;

namespace JaltaBex.Shared.Dto.Entity
{
    /// <summary>
    /// Numbered garden slot with its phase, the plant grown and the reward not yet taken.
    /// </summary>
    [Serializable]
    public class GardenSlot
    {
        public int Number;
        public bool IsLock;
        public GardenSlotPhases Phase;
        public bool NeedWatering;
        public string PlotId;
        public ObjectPack Reward;
    }
}
