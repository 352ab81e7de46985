/*
 * Locale lookup results: Done is 0, DefaultReturned 1, FirstReturned 2 and FatalNoLocales 3.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum LocaleDataGetOperationState
    {
        Done = 0,
        DefaultReturned,
        FirstReturned,

        FatalNoLocales
    }
}
