/*
 * Models booster instances as plain objects. BoosterValue holds a static booster's number as
 * either an absolute or a relative part. Booster carries the instance Id and the static BoosterId.
 * ActionBooster takes its start time and duration from an Action and orders by end time.
 * ValueBooster adds a BoosterValue on top of that. RewardBooster carries an object pack and raises
 * OnClaim when claimed. The concrete action boosters implement IComparable of their own type by
 * calling the ActionBooster comparison, so that lists typed by the concrete class can be sorted.
 */
using System;

using JaltaBex.Shared.StaticData;

using EcoBooster = JaltaBex.Shared.Dto.Entity.Booster;
using Action = JaltaBex.Shared.Dto.Entity.Action;
using EcoObjectPack = JaltaBex.Shared.Dto.Entity.ObjectPack;

namespace JaltaBex.Shared.Bl
{
    public class BoosterValue
    {
        /// <summary>
        /// The static Value goes into one part only, chosen by ValueType, and the other part stays
        /// 0; a Relative booster with Value 10 gives Absolute 0 and Relative 10, and any other
        /// ValueType leaves both at 0.
        /// </summary>
        internal BoosterValue(StaticData.Booster booster)
        {
            Absolute = booster.ValueType == BoosterValueType.Absolute ? booster.Value : 0;
            Relative = booster.ValueType == BoosterValueType.Relative ? booster.Value : 0;
        }

        public BoosterValue(float absolute, float relative)
        {
            Absolute = absolute;
            Relative = relative;
        }

        public float Absolute
        {
            get;
            // The internal setter lets the keeper add values into a summing result in place.
            internal set;
        }

        public float Relative
        {
            get;
            internal set;
        }

        public override string ToString()
        {
            // Shows whichever part is larger, and a tie (including both 0) shows Absolute;
            // Absolute 0 with Relative 15 gives "15%".
            if (Absolute >= Relative)
            {
                return Absolute.ToString();
            }

            return Relative + "%";
        }

        public string ToStringMin()
        {
            if (Absolute >= Relative)
            {
                // Absolute is multiplied by 60 and printed with at most one decimal, so 0.25
                // becomes "15" and 0.0125 becomes "0.8".
                return string.Format("{0:0.#}", (Absolute * 60));
            }
            
            return Relative + "%";
        }
    }

    public abstract class Booster
    {
        public string Id
        {
            get;
            private set;
        }

        public string BoosterId
        {
            get;
            private set;
        }

        protected Booster(string id, string boosterId)
        {
            Id = id;
            BoosterId = boosterId;
        }
    }

    public abstract class ValueBooster : ActionBooster
    {
        public BoosterValue Value
        {
            get;
        }

        protected ValueBooster(string id, string boosterId, BoosterValue value, Action action)
            : base(id, boosterId, action)
        {
            Value = value;
        }
    }

    public abstract class ActionBooster : Booster, IComparable<ActionBooster>
    {
        /// <summary>
        /// Orders by end time, which is StartTime plus Duration seconds, and a null other sorts
        /// first; start 10:00 with 300 s ends at 10:05, before start 10:02 with 600 s ending at
        /// 10:12, so this returns -1.
        /// </summary>
        public int CompareTo(ActionBooster other)
        {
            if (other == null)
            {
                return 1;
            }

            DateTime endTime = StartTime.AddSeconds(Duration);
            DateTime otherEndTime = other.StartTime.AddSeconds(other.Duration);

            if (endTime == otherEndTime)
            {
                return 0;
            }

            if (endTime < otherEndTime)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }

        public DateTime StartTime => Action.StartTime;

        /// <summary>
        /// The action's duration is cast to int seconds for the end-time arithmetic.
        /// </summary>
        public int Duration => (int) Action.Duration;

        public Action Action
        {
            get;
        }

        protected ActionBooster(string id, string boosterId, Action action)
            : base(id, boosterId)
        {
            Action = action;
        }
    }

    public class Match3LifeBooster : ActionBooster, IComparable<Match3LifeBooster>
    {
        public Match3LifeBooster(string id, string boosterId, Action action)
            : base(id, boosterId, action)
        {
        }

        /// <summary>
        /// Lets Select&lt;Match3LifeBooster&gt; sort, as GrowBooster's does.
        /// </summary>
        public int CompareTo(Match3LifeBooster other)
        {
            return base.CompareTo(other);
        }
    }

    public class GrowBooster : ValueBooster, IComparable<GrowBooster>
    {
        public GrowBooster(string id, string boosterId, BoosterValue value, Action action)
            : base(id, boosterId, value, action)
        {
        }

        /// <summary>
        /// Comparer&lt;GrowBooster&gt;.Default looks for IComparable&lt;GrowBooster&gt;, so this
        /// method is what lets the keeper's sorting by GrowBooster work.
        /// </summary>
        public int CompareTo(GrowBooster other)
        {
            return base.CompareTo(other);
        }
    }

    public class RewardBooster : Booster, IComparable<RewardBooster>
    {
        public EcoObjectPack Reward
        {
            get;
        }

        /// <summary>
        /// Starting with an empty delegate lets Claim raise the event without a null check.
        /// </summary>
        public event Action<RewardBooster> OnClaim = delegate { };

        public RewardBooster(string id, string boosterId, EcoObjectPack reward)
            : base(id, boosterId)
        {
            Reward = reward;
        }

        public void Claim()
        {
            OnClaim(this);
        }

        public int CompareTo(RewardBooster other)
        {
            if (other == null)
            {
                return 1;
            }

            // Ids are compared ordinally and ignore case, so "a1" and "A1" are equal here.
            return StringComparer.OrdinalIgnoreCase.Compare(Id, other.Id);
        }
    }
}
