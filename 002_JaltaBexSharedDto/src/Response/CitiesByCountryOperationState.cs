/*
 * Cities-by-country result with a single member, Done, whose value is 0.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum CitiesByCountryOperationState
    {
        Done,
    }
}
