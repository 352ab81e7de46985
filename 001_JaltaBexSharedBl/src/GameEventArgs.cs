using System;

namespace JaltaBex.Shared.Bl
{
    /// <summary>
    /// When a match-3 game event happened and on which level.
    /// </summary>
    public class GameEventArgs : EventArgs
    {
        public DateTime EventTime { get; set; }
        public int Level { get; set; }
    }

    /// <summary>
    /// A game start, with the bonus packs chosen for it.
    /// </summary>
    public class OnStartGameEventArgs : GameEventArgs
    {
        public string[] Bonuses { get; set; }
    }
}
