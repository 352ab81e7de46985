/*
 * Sign-in provider kinds numbered from 1: Guest, PlayMarket, GameCenter, Facebook.
 */
namespace JaltaBex.Shared.Dto.Entity
{
    public enum SocialType
    {
        Guest = 1,
        PlayMarket,
        GameCenter,
        Facebook
    }
}
