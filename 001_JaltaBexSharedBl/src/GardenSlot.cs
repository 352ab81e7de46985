/*
 * Wraps one stored garden slot record and exposes its phase, watering flag, reward and plant id.
 * It is linked to the preceding slot, whose phase decides whether this one is locked.
 */
using System;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData;
using ObjectPack = JaltaBex.Shared.Dto.Entity.ObjectPack;

namespace JaltaBex.Shared.Bl
{
    public class GardenSlot
    {
        public GardenSlot PreviusSlot { get; }

        public GardenSlot(Dto.Entity.GardenSlot data, GardenSlot previusSlot)
        {
            Data = data;
            PreviusSlot = previusSlot;
        }

        /// <summary>
        /// Throws if the slot does not need watering. Otherwise it clears the flag and replaces,
        /// rather than adds to, any reward already stored with the gardener's watering reward.
        /// </summary>
        internal void Watering(StaticData.Gardener gardener)
        {
            if (!Data.NeedWatering)
                throw new InvalidOperationException($"Can't watering slot with number-{Data.Number} couz it don't needs watering.");
            Data.NeedWatering = false;

            Data.Reward = gardener.WateringReward.ToDto();
        }


        public int Number => Data.Number;

        public bool NeedWatering => Data.NeedWatering;

        /// <summary>
        /// Locked while the preceding slot is still Empty; the first slot, having no predecessor,
        /// is never locked.
        /// </summary>
        public bool IsLock => PreviusSlot is not null && PreviusSlot.Phase == GardenSlotPhases.Empty;

        public GardenSlotPhases Phase => Data.Phase;

        internal Dto.Entity.GardenSlot Data { get; }
        public bool HasReward => !Data.Reward.IsNullOrEmpty();
        public ObjectPack Reward => Data.Reward;
        public string PlotId => Data.PlotId;
    }
}
