using System;
using System.Collections.Generic;

namespace JaltaBex.Shared.Dto.Entity
{
    /// <summary>
    /// Garden state with its slots and the time of the last watering round.
    /// </summary>
    [Serializable]
    public class Garden
    {
        public string Id;
        public DateTime LastWateringTime;
        public List<GardenSlot> GardenSlots;

        public Garden()
        {
            GardenSlots = new List<GardenSlot>();
        }
    }
}
