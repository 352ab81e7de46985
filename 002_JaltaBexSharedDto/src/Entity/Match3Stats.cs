/*
 * Serializable record of level counters, start and end times and a user id, copied field by field
 * through ICloneable.
 */
using System;

namespace JaltaBex.Shared.Dto.Entity {
    [Serializable]
    public class Match3Stats : ICloneable {
        public int Level;
        public int Attempts;
        public DateTime StartTime;
        public DateTime EndTime;
        public int DynamitBundleCount;
        public int SpiderCount;
        public int BombAndSpiderCount;
        public int ShovelCount;
        public int MovesBuyCount;
        public string UserId;

        public Match3Stats() {
            // Level defaults to -1, while every other field keeps its type default of zero, null
            // or DateTime.MinValue.
            this.Level = -1;
        }

        public object Clone() {
            return this.MemberwiseClone();
        }
    }
}
