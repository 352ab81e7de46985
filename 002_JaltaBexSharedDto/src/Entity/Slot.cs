/*
 * A numbered slot with a chosen option, a stage index, a hunger flag and a reward pack.
 */
using System;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class Slot
    {
        public int Number;
        public string Option;
        public int StageIndex;
        public bool IsHungry;
        public ObjectPack Reward;
    }
}
