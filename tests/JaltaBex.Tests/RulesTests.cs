/*
 * Exercises the rules layer without the engine, using amounts from the shipped static data. Each
 * test builds a new Game, calls one Player job, and checks the wallet, the changed state and the
 * name of the command it registered. RulesRefusalTests checks that a refused call throws, leaves
 * state and gold as they were and, where counted, registers no command. BuildWholeAlley is shared
 * by both classes to reach what needs a finished alley.
 */
using System;
using System.Linq;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Commands;
using JaltaBex.Shared.Dto.Entity;
using Xunit;

namespace JaltaBex.Tests
{
    /// <summary>
    /// One test a job of the rules, each through Player as the client joins it.
    /// </summary>
    public class RulesTests
    {
        /// <summary>
        /// Slot 0 of the current garden is open to a new player; slot 1 is refused as locked.
        /// </summary>
        private static Shared.Bl.Garden PlantFirstSlot(Game game)
        {
            var garden = game.Player.Gardener.CurrentGarden;
            game.Player.Gardener.Plant(garden, 0);
            return garden;
        }

        [Fact]
        public void GardenPlant()
        {
            var game = new Game();
            var seeds = game.Player.Wallet.Seeds;

            var garden = PlantFirstSlot(game);

            Assert.Equal(GardenSlotPhases.Plotlet, garden[0].Phase);
            // Planting costs exactly one seed.
            Assert.Equal(seeds - 1, game.Player.Wallet.Seeds);
            Assert.Equal(CommandNames.GardenPlant, game.Last.Name);
        }

        [Fact]
        public void GardenGrowThenHarvest()
        {
            var game = new Game();
            var garden = PlantFirstSlot(game);

            game.Player.Gardener.Grow(garden, 0);

            Assert.Equal(GardenSlotPhases.Plant, garden[0].Phase);
            // Growing gives the slot a plant from the static Plants list.
            Assert.Contains(garden[0].PlotId, game.Storage.StaticData.Plants.Select(x => x.Id));
            Assert.Equal(CommandNames.GardenGrow, game.Last.Name);

            var gold = game.Player.Wallet.Gold;
            // The gold reward is read before it is taken, since taking it clears the slot's
            // reward.
            var reward = garden[0].Reward.Resources.Single(x => x.ObjectId == "Gold").Amount;
            // The reward is taken by garden Id and slot index, not through the garden object.
            game.Player.Gardener.TakeReward(garden.Id, 0);

            Assert.Equal(gold + reward, game.Player.Wallet.Gold);
            Assert.False(garden[0].HasReward);
            Assert.Equal(CommandNames.GardenAward, game.Last.Name);
        }

        [Fact]
        public void GardenWaterAfterThePeriod()
        {
            var game = new Game();
            var garden = PlantFirstSlot(game);
            game.Player.Gardener.Grow(garden, 0);
            game.Player.Gardener.TakeReward(garden.Id, 0);

            // Moving the clock by one WateringPeriod and then calling Actualize marks the garden
            // as needing water.
            game.Time.AddSeconds(garden.WateringPeriod);
            game.Player.Actualize();
            Assert.True(garden.IsNeedsWatering);

            game.Player.Gardener.Watering(garden.Id, 0);

            Assert.False(garden[0].NeedWatering);
            // After watering, the slot's reward is a single resource of amount 10.
            Assert.Equal(10, garden[0].Reward.Resources.Single().Amount);
            Assert.Equal(CommandNames.GardenWatering, game.Last.Name);
        }

        [Fact]
        public void Match3StartAndWin()
        {
            var game = new Game();
            var match3 = game.Player.Match3;

            // Starting with pack_shovel uses up that bonus pack, leaving 0.
            match3.StartGame("pack_shovel");

            Assert.True(match3.InGame);
            Assert.Equal(0, game.Bonus("pack_shovel"));
            Assert.Equal(CommandNames.Match3StartGame, game.Last.Name);

            var gold = game.Player.Wallet.Gold;
            var stars = game.Player.Wallet.Stars;
            match3.Win(game.Player.Steward, 5.Gold());

            Assert.False(match3.InGame);
            Assert.Equal(2, match3.Level);
            // The gold is 20 from the level plus the 5 passed to Win; the level goes to 2 and
            // stars rise by 3.
            Assert.Equal(gold + 20 + 5, game.Player.Wallet.Gold);
            Assert.Equal(stars + 3, game.Player.Wallet.Stars);
            Assert.Equal(CommandNames.Match3Win, game.Last.Name);
        }

        [Fact]
        public void Match3LoseLifeThenRefill()
        {
            var game = new Game();
            var match3 = game.Player.Match3;
            match3.StartGame();

            match3.WasteLive();

            // Lives start at the maximum here, so one waste leaves Max - 1, and the next life is
            // due 1800 seconds on.
            Assert.Equal(match3.MaxLivesCount - 1, match3.Lives);
            Assert.Equal(game.Time.Time.AddSeconds(1800), match3.TimeToNextLive);
            Assert.Equal(CommandNames.Match3WasteLive, game.Last.Name);

            var gold = game.Player.Wallet.Gold;
            match3.SetFullLives(game.Player.Steward);

            Assert.Equal(match3.MaxLivesCount, match3.Lives);
            // Refilling to the maximum costs 200 gold.
            Assert.Equal(gold - 200, game.Player.Wallet.Gold);
            Assert.Equal(CommandNames.Match3RefilLives, game.Last.Name);

            // A pack of two lives gives both.
            match3.StartGame();
            match3.WasteLive();
            match3.StartGame();
            match3.WasteLive();
            // With two lives down, a pack of ObjectId Match3 with Amount 2 brings lives back to
            // the maximum.
            game.Player.Steward.TakeObjectPack(new ObjectPack { Packs = new[] { new AmountObject { ObjectId = "Match3", Amount = 2 } } });
            Assert.Equal(match3.MaxLivesCount, match3.Lives);
        }

        [Fact]
        public void Match3BuyMovesStepsUpThePrice()
        {
            var game = new Game();
            game.Player.Match3.StartGame();
            var gold = game.Player.Wallet.Gold;

            game.Player.Match3.BuyMoves(game.Player.Steward);
            game.Player.Match3.BuyMoves(game.Player.Steward);

            // The first extra moves cost 50 and the second 100, 150 in all.
            Assert.Equal(gold - 50 - 100, game.Player.Wallet.Gold);
            Assert.Equal(CommandNames.Match3BuyMoves, game.Last.Name);
        }

        [Fact]
        public void Match3UseShovel()
        {
            var game = new Game();

            game.Player.Match3.UseShovel();

            // One use leaves no shovel packs.
            Assert.Equal(0, game.Bonus("pack_shovel"));
            Assert.Equal(CommandNames.Match3UseShovel, game.Last.Name);
        }

        [Fact]
        public void BoosterRunsExpiresAndLeavesAClaimableReward()
        {
            var game = new Game();
            var keeper = game.Player.BoosterKeeper;

            // Taking a pack with one Metio4Booster starts a GrowBooster that adds 10 to the
            // relative grow value.
            game.Player.Steward.TakeObjectPack(new ObjectPack { Boosters = new[] { new AmountObject { ObjectId = "Metio4Booster", Amount = 1 } } });

            Assert.Single(keeper.Select<GrowBooster>());
            Assert.Equal(10, keeper.GrowValue.Relative);

            // 3601 seconds is one hour and one second. After Actualize, the booster is gone, the
            // grow value drops to 0 and one reward is left to claim.
            game.Time.AddSeconds(3601);
            game.Player.Actualize();

            Assert.Empty(keeper.Select<GrowBooster>());
            Assert.Equal(0, keeper.GrowValue.Relative);
            var reward = Assert.Single(keeper.Rewards);

            var gold = game.Player.Wallet.Gold;
            keeper.ClaimReward(reward.Id, game.Player.Steward);

            // The claimed reward pays 50 gold.
            Assert.Equal(gold + 50, game.Player.Wallet.Gold);
            Assert.Empty(keeper.Rewards);
            Assert.Equal(CommandNames.ClaimBoosterReward, game.Last.Name);
        }

        [Fact]
        public void AlbumReward()
        {
            var game = new Game();
            game.Player.Album.AddCard("card_1");
            game.Player.Album.AddCard("card_2");
            var gold = game.Player.Wallet.Gold;

            game.Player.Album.TakeAlbumReward(game.Player.Steward);

            Assert.Equal(gold + 500, game.Player.Wallet.Gold);
            Assert.Equal(CommandNames.AlbumTakeReward, game.Last.Name);
            // The album reward can be taken only once; a second call throws.
            Assert.Throws<InvalidOperationException>(() => game.Player.Album.TakeAlbumReward(game.Player.Steward));
        }

        [Fact]
        public void HillSlotStageChange()
        {
            var game = new Game();
            var alley = game.Player.ParkManager.Current.CurrentAlley;
            var slot = game.Player.ParkManager.GetHillById("hill_1").CurrentSlot;
            var stars = game.Player.Wallet.Stars;

            // Stage 1 of hill_1's current slot sets option bench_stone for 2 stars and puts the
            // alley at progress 2.
            slot.ChangeStage(1, game.Player.Steward);

            Assert.Equal(1, slot.CurrentStageIndex);
            Assert.Equal("bench_stone", slot.CurrentOption);
            Assert.Equal(stars - 2, game.Player.Wallet.Stars);
            Assert.Equal(2, alley.Progress.Current);
            Assert.Equal(CommandNames.HillSlotChangeStage, game.Last.Name);
            // The command's serialized data carries the chosen index as OptionIndex 1.
            Assert.Contains("\"OptionIndex\":1", game.Last.Data);
        }

        internal static void BuildWholeAlley(Shared.Bl.Player player, Shared.Bl.Alley alley)
        {
            // 100 stars are added first to pay for the stages. Hills are built in list order, each
            // until complete, so the second hill, not available at first, is reached only after
            // the first is done.
            player.Wallet.Add(new AmountObject { ObjectId = "Stars", Amount = 100 });
            foreach (var hill in alley.Hills)
                while (!hill.IsCompleted)
                    hill.CurrentSlot.ChangeStage(0, player.Steward);
        }

        [Fact]
        public void AlleyRewardOnceTheAlleyIsBuilt()
        {
            var game = new Game();
            var alley = game.Player.ParkManager.GetAlleyById("alley_1");
            Assert.False(alley.Hills[1].IsAvailable);

            BuildWholeAlley(game.Player, alley);
            var gold = game.Player.Wallet.Gold;
            alley.TakeReward(game.Player.Steward);

            Assert.True(alley.IsRewardTaked);
            // A built alley reads 100 percent, and its reward pays 300 gold.
            Assert.Equal(100f, alley.Progress.CompletePercent);
            Assert.Equal(gold + 300, game.Player.Wallet.Gold);
            Assert.Equal(CommandNames.AlleyTakeReward, game.Last.Name);
        }

        [Fact]
        public void CharacterFeedAndReward()
        {
            var game = new Game();
            BuildWholeAlley(game.Player, game.Player.ParkManager.GetAlleyById("alley_1"));
            var squirrel = game.Player.Zoo["squirrel"];
            var gold = game.Player.Wallet.Gold;
            var price = squirrel.FeedPrice.Resources.Single().Amount;

            // A plain feed costs the squirrel's FeedPrice and fills it to between 20 and 40, short
            // of a reward.
            squirrel.Feed(game.Time.Time);

            Assert.Equal(gold - price, game.Player.Wallet.Gold);
            Assert.InRange(squirrel.Fullnessmeter.Fullness, 20, 40);
            Assert.False(squirrel.HasReward);
            Assert.Equal(CommandNames.CharacterFeed, game.Last.Name);

            // A feed at feedPercent 100 fills it, costs nothing more and sets up the reward.
            squirrel.Feed(game.Time.Time, feedPercent: 100);

            Assert.True(squirrel.Fullnessmeter.IsFullness);
            Assert.Equal(gold - price, game.Player.Wallet.Gold);
            Assert.True(squirrel.HasReward);

            squirrel.TakeReward();

            // Taking the reward pays 20 gold.
            Assert.Equal(gold - price + 20, game.Player.Wallet.Gold);
            Assert.Equal(CommandNames.CharacterTakeReward, game.Last.Name);
        }

        [Fact]
        public void ShopBuy()
        {
            var game = new Game();
            var gold = game.Player.Wallet.Gold;
            var shopPack = game.Player.Shop.GetMatch3PackById("pack_shovel");

            game.Player.Shop.Buy(shopPack.Id);

            // Buying pack_shovel from the shop costs 100 gold and leaves 2 shovel packs.
            Assert.Equal(gold - 100, game.Player.Wallet.Gold);
            Assert.Equal(2, game.Bonus("pack_shovel"));
            Assert.Equal(CommandNames.ShopBuy, game.Last.Name);
        }
    }

    /// <summary>
    /// The refusals that the jobs rest on: each leaves the state as it was.
    /// </summary>
    public class RulesRefusalTests
    {
        [Fact]
        public void PlantingALockedSlotOrWithoutThePriceIsRefused()
        {
            var game = new Game();
            var gardener = game.Player.Gardener;
            var garden = gardener.CurrentGarden;

            // Slot 1 is locked, so planting there throws and the slot stays Empty.
            Assert.Throws<InvalidOperationException>(() => gardener.Plant(garden, 1));
            Assert.Equal(GardenSlotPhases.Empty, garden[1].Phase);

            // All seeds are removed as seed_common, so even slot 0 is refused.
            game.Player.Wallet.Remove(new AmountObject { ObjectId = "seed_common", Amount = game.Player.Wallet.Seeds });
            Assert.Throws<InvalidOperationException>(() => gardener.Plant(garden, 0));
            Assert.Equal(GardenSlotPhases.Empty, garden[0].Phase);
            // Neither refusal registered a command, and neither did building the Game.
            Assert.Empty(game.Commands);
        }

        [Fact]
        public void StartingALevelWithNoLivesIsRefused()
        {
            var game = new Game();
            var match3 = game.Player.Match3;
            while (match3.Lives > 0)
            {
                match3.StartGame();
                match3.WasteLive();
            }
            var commands = game.Commands.Count;

            // Any exception type is accepted; the refused start leaves InGame false and adds no
            // command.
            Assert.ThrowsAny<Exception>(() => match3.StartGame());
            Assert.False(match3.InGame);
            Assert.Equal(commands, game.Commands.Count);

            // After 1800 seconds one life is back, which is enough to start, and starting does not
            // spend it.
            game.Time.AddSeconds(1800);
            match3.StartGame();
            Assert.Equal(1, match3.Lives);
        }

        [Fact]
        public void TakingARewardTwiceIsRefused()
        {
            var game = new Game();
            var garden = game.Player.Gardener.CurrentGarden;
            game.Player.Gardener.Plant(garden, 0);
            game.Player.Gardener.Grow(garden, 0);
            game.Player.Gardener.TakeReward(garden.Id, 0);
            var alley = game.Player.ParkManager.GetAlleyById("alley_1");
            // The alley reward is refused before the alley is built.
            Assert.Throws<InvalidOperationException>(() => alley.TakeReward(game.Player.Steward));
            RulesTests.BuildWholeAlley(game.Player, alley);
            alley.TakeReward(game.Player.Steward);
            var gold = game.Player.Wallet.Gold;

            // Once each reward is taken, or for the squirrel never earned, a further take throws
            // and the gold is unchanged.
            Assert.Throws<InvalidOperationException>(() => game.Player.Gardener.TakeReward(garden.Id, 0));
            Assert.Throws<InvalidOperationException>(() => alley.TakeReward(game.Player.Steward));
            Assert.Throws<InvalidOperationException>(() => game.Player.Zoo["squirrel"].TakeReward());
            Assert.Equal(gold, game.Player.Wallet.Gold);
        }
    }
}
