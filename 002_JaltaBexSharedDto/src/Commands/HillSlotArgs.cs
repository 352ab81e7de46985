/*
 * Command arguments that locate a numbered hill slot through park, alley and hill ids; the
 * stage-change arguments extend this type.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class HillSlotArgs : CommandArgs
    {
        public string HillId;
        public string AlleyId;
        public string ParkId;
        public int Number;
    }
}
