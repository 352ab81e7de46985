/*
 * Server time result with a single member, Done, whose value is 0.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum ServerTimeOperationState
    {
        Done = 0
    }
}
