namespace JaltaBex.Client
{
    /// <summary>
    /// The steps of the sign-in and synchronisation, each with its error.
    /// </summary>
    public enum SynchState
    {
        DEFAULT,
        CHECK_INTERNET,
        CHECK_INTERNET_ERROR,
        CHECK_INTERNET_CONNECTION,
        CHECK_INTERNET_CONNECTION_ERROR,
        GET_VERSION,
        GET_VERSION_ERROR,
        GET_ENTRY,
        GET_ENTRY_ERROR,
        GET_TOKEN,
        GET_TOKEN_ERROR,
        GET_TIME,
        GET_TIME_ERROR,
        GET_PROFILE,
        GET_PROFILE_ERROR,
        GET_STATIC_DATA,
        GET_STATIC_DATA_LOADING,
        GET_STATIC_DATA_ERROR,
        GET_LOCALE_URL,
        GET_LOCALE_URL_ERROR,
        GET_LOCALE,
        GET_LOCALE_LOADING,
        GET_LOCALE_ERROR,
        GET_RATING,
        GET_RATING_ERROR,
        SYNCH_ASSETS,
        SYNCH_ASSETS_LOADING,
        SYNCH_ASSETS_ERROR,
        BULK_COMMAND,
        BULK_COMMAND_ERROR,
        COMPLETE
    }

    /// <summary>
    /// What the player answered when asked to rate the game; kept in PlayerPrefs as a number.
    /// </summary>
    public enum RateUsStates
    {
        None,
        Later,
        Rated
    }

    public delegate void EventListener(object sender = null, object data = null);

    public delegate void EventListener<in TSender, in TArgs>(TSender sender, TArgs args);
}

namespace JaltaBex.Client.Enums
{
    // A namespace that the tutorial imports and takes no type from.
    internal static class Namespace
    {
    }
}

namespace JaltaBex.Client.Managers
{
    /// <summary>
    /// The player's inventory that its window shows.
    /// </summary>
    public class Inventory
    {
    }
}
