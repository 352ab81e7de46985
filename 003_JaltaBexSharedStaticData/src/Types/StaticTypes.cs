namespace JaltaBex.Shared.StaticData.Types
{
    /// <summary>
    /// The kind of a static object, which sets where it goes in an object pack.
    /// </summary>
    public enum StaticTypes
    {
        Resource,
        Booster,
        Pack,
        Card
    }

    /// <summary>
    /// Subtypes of a static object, read from a space-separated attribute by name; the match-3
    /// board's items that a bonus pack holds carry their item ids.
    /// </summary>
    public enum StaticSubtypes
    {
        BoosterGrow,
        BoosterMatch3LifeUnlimited,
        Paper,
        Plastic,
        Tin,
        Glass,
        Seed,
        Quest,
        Slot,
        Emotion,
        InteractiveEmotion,
        ByeeEmotion,
        ImageEmotion,
        TextEmotion,
        WINDOW_ALLEY_HILL_COMPLETE,
        WINDOW_ALLEY_PINATA_COMPLETE,
        Bomb = 130,
        Spider = 150,
        Shovel = 500
    }

    /// <summary>
    /// Ids of the static objects that the code names; compared as ToString() with object ids.
    /// </summary>
    public enum StaticObjects
    {
        Match3,
        Gold,
        Stars,
        Moves,
        Metio4Booster
    }
}
