/*
 * Wraps one static level definition: Number and UpgradePrice are read from it, and subclasses
 * decide whether the targets are reached against the given target. The static factory
 * CreateInstance selects a subclass by the definition's runtime type.
 */
using System;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData.Types;
using SL = JaltaBex.Shared.StaticData;

namespace JaltaBex.Shared.Bl
{
    public abstract class ObjectLevel
    {
        private readonly SL.ObjectLevel _objectLevel;

        protected readonly ILevel Target;

        public int Number {get { return _objectLevel.Level; }}
        public PricePack UpgradePrice {get{ return _objectLevel.UpgradePrice.ToDto(); }}

        public abstract bool IsTargetsReached { get; }

        protected ObjectLevel(SL.ObjectLevel objectLevel, ILevel target)
        {
            _objectLevel = objectLevel;
            Target = target;
        }

        /// <summary>
        /// Only static Match3 level definitions map to a subclass. Any other type throws
        /// NotSupportedException.
        /// </summary>
        internal static ObjectLevel CreateInstance(SL.ObjectLevel requestedLevel, ILevel target)
        {
            if (requestedLevel is SL.Match3Level)
                return new Match3Level(requestedLevel, target);

            throw new NotSupportedException($"type of requestedlevel {requestedLevel.GetType()} is not supported");
        }
    }   
}
