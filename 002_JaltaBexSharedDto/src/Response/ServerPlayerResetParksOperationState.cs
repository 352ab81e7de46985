/*
 * Park reset results: Done (0) or ServerKeyInvalid (1).
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum ServerPlayerResetParksOperationState
    {
        Done = 0,
        ServerKeyInvalid
    }
}
