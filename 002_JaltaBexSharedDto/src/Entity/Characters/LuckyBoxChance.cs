/*
 * One lucky-box result: a reward pack plus optional bonus and Match3 live chances.
 */
using System;

namespace JaltaBex.Shared.Dto.Entity.Characters
{
    [Serializable]
    public class LuckyBoxChance
    {
        public ObjectPack Reward;
        
        public byte? BonusChance;
        public byte? Match3LiveBonusChance;
    }
}
