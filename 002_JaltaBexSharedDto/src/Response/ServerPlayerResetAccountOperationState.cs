/*
 * Account reset results: Done (0) or PlayerNotFound (1).
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum ServerPlayerResetAccountOperationState
    {
        Done = 0,
        PlayerNotFound
    }
}
