/*
 * Static data fetch results: Done (0) or NotModified (1).
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum StaticDataGetOperationState
    {
        Done = 0,
        NotModified
    }
}
