/*
 * Booster use arguments: a booster id plus a separate Guid string.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class UseBoosterArgs : CommandArgs
    {
        public string BoosterId;
        public string Guid;
    }
}
