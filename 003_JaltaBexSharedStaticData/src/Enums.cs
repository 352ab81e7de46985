namespace JaltaBex.Shared.StaticData
{
    public enum BoosterValueType
    {
        Absolute,
        Relative
    }

    /// <summary>
    /// A character slot settles its chosen character in the zoo.
    /// </summary>
    public enum SlotType
    {
        Common,
        Character
    }

    /// <summary>
    /// Sent to the server as its integer value.
    /// </summary>
    public enum JaltaBexLanguages
    {
        English,
        Russian
    }
}
