namespace JaltaBex.Shared.Bl
{
    /// <summary>
    /// Сериализатор
    /// </summary>
    public interface ISerializer
    {
        /// <summary>
        /// Сериализируем объект
        /// </summary>
        /// <param name="data">Объект сериализации</param>
        /// <returns>Сериализированные данные</returns>
        string Serialize(object data);
    }
}
