/*
 * Handles a booster action by removing, from the player's booster keeper, the booster whose id the
 * action carries.
 */
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Bl.Actions
{
    public class ActionBoost : ActionDispatcher
    {
        public override void Dispatch(Player player, Dto.Entity.Action action)
        {
            player.BoosterKeeper.RemoveBooster(action.Guid);
        }
    }
}
