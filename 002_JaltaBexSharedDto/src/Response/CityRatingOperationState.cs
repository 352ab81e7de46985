/*
 * City rating results: Done (0) or WrongPlaceParameters (1).
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum CityRatingOperationState
    {
        Done = 0,
        WrongPlaceParameters
    }
}
