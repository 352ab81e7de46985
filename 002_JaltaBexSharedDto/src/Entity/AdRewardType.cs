/*
 * Ad reward kinds numbered from 1: Match3Live, Gold, Bonus.
 */
namespace JaltaBex.Shared.Dto.Entity
{
    [System.Serializable]
    public enum AdRewardType
    {
        Match3Live = 1,
        Gold,
        Bonus
    }
}
