using System;

namespace JaltaBex.Shared.Dto.Entity
{
    /// <summary>
    /// The player's augmented reality try: its reward, the character met and the last free try.
    /// </summary>
    [Serializable]
    public class AgumentReality
    {
        public ObjectPack Reward;
        public string Character;
        public DateTime? LastFreeTryTime;
    }
}
