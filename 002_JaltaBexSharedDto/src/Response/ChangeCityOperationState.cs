/*
 * City change results numbered 0 to 3, with Done first.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum ChangeCityOperationState
    {
        Done,
        CantChangeCityName,
        WrongCityId,
        CityNotFound
    }
}
