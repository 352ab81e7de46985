/*
 * Claim results Done, NoRewardToClaim and NoFreePlaceFoReward, numbered 0 to 2.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum AgumentRealityClaimOperationState
    {
        Done,
        NoRewardToClaim,
        NoFreePlaceFoReward
    }
}
