/*
 * Country change results: Done (0), CountryAllreadySetted (1), WrongCountryString (2).
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum ChangeCountryOperationState
    {
        Done = 0,
        CountryAllreadySetted,
        WrongCountryString
    }
}
