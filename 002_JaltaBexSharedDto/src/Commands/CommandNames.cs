/*
 * Numeric codes for command types, with explicit values that are not contiguous: no member uses 1
 * or 7 to 12, and Match3RefilLives is 21 although it is listed earlier. Keep each value fixed,
 * because a value held as a number maps back to a member only through that number. Give any new
 * member a value that no member uses yet.
 */
namespace JaltaBex.Shared.Dto.Commands
{
    public enum CommandNames
    {
        ClaimBoosterReward = 0,
        Match3StartGame = 2,
        Match3WasteLive = 3,
        Match3Win = 4,
        Match3UseShovel = 5,
        Match3BuyMoves = 6,
        Match3RefilLives = 21,
        UseBooster = 13,
        ShopBuy = 14,
        HillSlotChangeStage = 15,
        ParkTakeReward = 16,
        AlleyTakeReward = 17,
        GardenWatering = 18,
        GardenGrow = 19,
        GardenPlant = 20,
        GardenAward = 22,
        AlbumTakeReward = 23,
        AlbumCollectionTakeReward = 24,
        HillSlotTakeReward = 25,
        HillSlotFeed = 26,
        CharacterFeed = 27,
        CharacterTakeReward = 28,
    }
}
