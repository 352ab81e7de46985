using System;
using System.Collections.Generic;

namespace JaltaBex.Shared.Dto.Entity
{
    /// <summary>
    /// Hill state with its numbered slots.
    /// </summary>
    [Serializable]
    public class Hill
    {
        public string Id;
        public List<Slot> Slots;

        public Hill()
        {
            Slots = new List<Slot>();
        }
    }
}
