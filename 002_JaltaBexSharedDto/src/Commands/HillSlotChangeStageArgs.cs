/*
 * Stage-change arguments that add the chosen option's index to the hill slot address.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class HillSlotChangeStageArgs : HillSlotArgs
    {
        public int OptionIndex;
    }
}
