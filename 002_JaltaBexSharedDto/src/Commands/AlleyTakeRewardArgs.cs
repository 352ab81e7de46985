/*
 * Command arguments that identify an alley by both its park id and its alley id.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class AlleyTakeRewardArgs : CommandArgs
    {
        public string ParkId;
        public string AlleyId;
    }
}
