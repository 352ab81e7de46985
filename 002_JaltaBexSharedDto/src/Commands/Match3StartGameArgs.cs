/*
 * Match3 start arguments listing the ids of the bonus packs chosen for the game.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class Match3StartGameArgs : CommandArgs
    {
        public string[] BonusPacks;
    }
}
