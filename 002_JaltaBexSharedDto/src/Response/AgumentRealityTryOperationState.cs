/*
 * Try results numbered 0 to 3, running from Done to TimeNotReady.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum AgumentRealityTryOperationState
    {
        Done,
        TakeRewardFirst,
        NotEnabled,
        TimeNotReady
    }
}
