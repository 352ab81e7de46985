/*
 * Command arguments carrying a booster reward identifier in the Guid string field.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class ClaimBoosterRewardArgs : CommandArgs
    {
        public string Guid;
    }
}
