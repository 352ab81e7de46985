/*
 * Live request claim results: Done (0) or ClaimNotFound (1).
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum LiveRequestClaimOperationState
    {
        Done,
        ClaimNotFound
    }
}
