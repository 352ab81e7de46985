/*
 * Match3 win command arguments carrying one bonus reward amount object.
 */
using System;
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class Match3WinArgs : CommandArgs
    {
        public AmountObject BonusReward;
    }
}
