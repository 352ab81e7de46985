/*
 * Records a timed player action: its type, source id, start time and duration, progress, state and
 * reward. Create fills only the identifying and timing fields, and callers set the rest.
 */
using System;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class Action
    {
        public string Guid;
        public ActionType Type;
        public string SourceId;
        public ObjectPack Reward;
        public double Progress;
        public ActionSourceState State;


        public DateTime StartTime;
        /// <summary>
        /// In seconds; the action ends at StartTime plus Duration.
        /// </summary>
        public float Duration;

        /// <summary>
        /// Reward stays null, Progress stays 0 and State stays 0, a value that no ActionSourceState
        /// member uses. For example, a start of 12:00:00 with Duration 90 ends at 12:01:30.
        /// </summary>
        public static Action Create(string guid, ActionType type, DateTime startTime, float duration, string sourceId)
        {
            return new Action
            {
                Guid = guid,
                Type = type,
                StartTime = startTime,
                Duration = duration,
                SourceId = sourceId
            };
        }
    }

    /// <summary>
    /// Numbered from 1, so Enabled is 2, Processed is 3 and Completed is 4.
    /// </summary>
    public enum ActionSourceState
    {
        Disabled = 1,
        Enabled,
        Processed,
        Completed
    }

    /// <summary>
    /// Numbered from 1: BuildingUpgrade is 1, Production 2, ActionBooster 3.
    /// </summary>
    public enum ActionType
    {
        BuildingUpgrade = 1,
        Production,
        ActionBooster
    }
}
