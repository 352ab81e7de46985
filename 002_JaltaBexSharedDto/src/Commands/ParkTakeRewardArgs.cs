/*
 * Command arguments carrying the id of the park whose reward is taken.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class ParkTakeRewardArgs : CommandArgs
    {
        public string ParkId;
    }
}
