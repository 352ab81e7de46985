/*
 * Per-character state: a numeric CurrentValue, a fullness flag, the last fullness bonus time (null
 * when there is none), a reward pack and two byte lists of bonus chances.
 */
using System;
using System.Collections.Generic;

namespace JaltaBex.Shared.Dto.Entity.Characters
{
    [Serializable]
    public class Character
    {
        public string Id;
        public double CurrentValue;
        public bool IsFullness;
        public DateTime? LastFullnessBonusDate;
        public ObjectPack Reward;
        
        public IList<byte> BonusChances;
        public IList<byte> Match3LivesBonusChances;
    }
}
