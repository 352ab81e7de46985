namespace Math3Bridge.DataManagers
{
    /// <summary>
    /// The list of the match-3 levels: how many there are.
    /// </summary>
    public class LevelsData
    {
        public int amount;
    }
}
