/*
 * Builds a level from static level data and a target level, with its targets always counted as
 * reached.
 */
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData;
using ILevel = JaltaBex.Shared.Dto.Entity.ILevel;


namespace JaltaBex.Shared.Bl
{
    public class Match3Level : ObjectLevel
    {
        public Match3Level(StaticData.ObjectLevel objectLevel, ILevel target) : base(objectLevel, target)
        {
        }

        /// <summary>
        /// Always true, whatever the level's state.
        /// </summary>
        public override bool IsTargetsReached => true;
    }
}
