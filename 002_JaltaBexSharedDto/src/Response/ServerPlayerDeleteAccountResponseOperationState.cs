/*
 * Account deletion results: Done (0) or ServerKeyInvalid (1).
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum ServerPlayerDeleteAccountResponseOperationState
    {
        Done = 0,
        ServerKeyInvalid
    }
}
