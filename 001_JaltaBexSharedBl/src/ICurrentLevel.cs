namespace JaltaBex.Shared.Bl
{
    /// <summary>
    /// Covariant, so a reader of a derived level type can be used as one of the base type.
    /// </summary>
    public interface ICurrentLevel<out T> where T : ObjectLevel
    {
        /// <summary>
        ///  Текущий уровень
        /// </summary>
        T CurrentLevel { get; }
    }
}
