/*
 * Live request send results: Done (0) or InaccessibleFriends (1).
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum LiveRequestSendOperationState
    {
        Done,
        InaccessibleFriends
    }
}
