namespace JaltaBex.Shared.StaticData
{
    /// <summary>
    /// Level table of a levelled static object and the level it starts at.
    /// </summary>
    public interface ILevel
    {
        int GetInitialLevel();

        void SetInitialLevel(int initialLevel);

        ObjectLevel[] GetLevels();

        void SetLevels(ObjectLevel[] levels);
    }
}
