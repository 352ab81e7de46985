namespace JaltaBex.Shared.Bl
{
    /// <summary>
    /// Level table of a levelled object.
    /// </summary>
    public class Level<T> where T : ObjectLevel
    {
    }
}
