/*
 * Store market codes; Unknown is 0, which is the default for an unset field.
 */
namespace JaltaBex.Shared.Dto.Entity
{
    public enum MarketType
    {
        Unknown = 0,
        Google = 1,
        Apple = 2
    }
}
