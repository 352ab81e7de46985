/*
 * Maps an action type to a new dispatcher. Only the booster type is handled; any other type throws
 * ArgumentOutOfRangeException.
 */
using System;
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Bl.Actions
{
    public class ActionDispatcherFactory
    {
        public ActionDispatcher Create(ActionType type)
        {
            switch (type)
            {
                case ActionType.ActionBooster:
                    return new ActionBoost();
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }
    }
}
