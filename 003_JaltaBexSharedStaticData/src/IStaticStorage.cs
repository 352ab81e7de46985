namespace JaltaBex.Shared.StaticData
{
    /// <summary>
    /// The loaded static data, with its objects found by id.
    /// </summary>
    public interface IStaticStorage
    {
        StaticData StaticData { get; }

        T Get<T>(string id) where T : BaseObject;

        PricePack GetChangeNicknamePrice();
    }
}
