/*
 * Resource add results Done, PlayerNotFound and InvalidMatch3Level, numbered 0 to 2.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum ServerPlayerResourceAddOperationState
    {
        Done = 0,
        PlayerNotFound,
        InvalidMatch3Level
    }
}
