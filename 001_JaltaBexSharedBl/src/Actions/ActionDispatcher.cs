/*
 * Base type for handlers that apply one action to a player.
 */
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Bl.Actions
{
    public abstract class ActionDispatcher
    {
        public abstract void Dispatch(Player player, Dto.Entity.Action action);
    }
}
