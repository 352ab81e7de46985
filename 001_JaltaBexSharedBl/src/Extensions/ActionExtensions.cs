/*
 * Gives the moment an action ends by adding its Duration, as seconds, to its StartTime.
 */
using System;

namespace JaltaBex.Shared.Bl.Extensions
{
    public static class ActionExtensions
    {
        public static DateTime EndTime(this Dto.Entity.Action action)
        {
            return action.StartTime.AddSeconds(action.Duration);
        }
    }
}
