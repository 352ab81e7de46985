/*
 * Command arguments carrying the id of the city quest whose reward is claimed.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class CityQuestClaimRewardArgs : CommandArgs
    {
        public string QuestId;
    }
}
