/*
 * World rating results: Done (0) or WrongPlaceParameters (1).
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum WorldRatingOperationState
    {
        Done = 0,
        WrongPlaceParameters
    }
}
