using System;
using System.IO;
using System.Linq;
using JaltaBex.Client;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.Dto.Response;
using JaltaBex.Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace JaltaBex.Tests
{
    /// <summary>
    /// The city's jobs from the handler that the player's tap calls, once the start has reached
    /// the city, against the server stand-in.
    /// </summary>
    [Collection("Engine")]
    public class CityTests
    {
        private readonly GameManager _game;

        public CityTests()
        {
            Client.Reset();
            Assert.Equal(0, Program.Run(TimeSpan.FromSeconds(30)));
            _game = GameManager.Instance;
        }

        private Shared.Bl.Player Player => _game.playerBl;

        private static T Window<T>() where T : BaseWindowController => Object.FindObjectOfType<T>();

        /// <summary>
        /// Half a second of real time, for a server answer that the client does not show.
        /// </summary>
        private static void AwaitUnshownAnswer()
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            Client.RunUntil(() => clock.Elapsed > TimeSpan.FromSeconds(0.5));
        }

        [Fact]
        public void ABoosterThatEndsLeavesARewardBoxThatIsClaimed()
        {
            var city = new City();
            Player.Steward.TakeObjectPack(new ObjectPack { Boosters = new[] { new AmountObject { ObjectId = "Metio4Booster", Amount = 1 } } });
            Client.RunFor(1);
            var figure = Object.FindObjectOfType<BoosterController>();
            Assert.NotNull(figure);

            // The booster's time runs out, and the timer's next beat ends it.
            figure.manager.Action.Duration = 1;
            Client.RunFor(2);
            Assert.Null(Object.FindObjectOfType<BoosterController>());
            var box = Object.FindObjectOfType<RewardController>();
            var reward = box.manager.Id;
            var gold = Player.Wallet.Gold;

            box.ClickHandler();
            Window<WindowBoosterRewardController>().ClaimClick();
            Client.RunFor(0.1f);

            Assert.Equal(gold + 50, Player.Wallet.Gold);
            Assert.Null(Object.FindObjectOfType<RewardController>());
            Assert.Empty(Player.BoosterKeeper.Rewards);
            Assert.Throws<InvalidOperationException>(() => Player.BoosterKeeper.ClaimReward(reward, Player.Steward));
        }

        [Fact]
        public void ATappedCharacterShowsAnEmotionAndFedFullGivesItsLuckyBox()
        {
            Player.ParkManager.GetHillById("hill_1").Slots[1].ChangeStage(0, Player.Steward);
            var city = new City();
            Client.RunFor(0.1f);
            var slot = Object.FindObjectsOfType<Slot>().Single(x => x.CurrentOption == "squirrel");
            var ui = slot.GetComponentInChildren<CharacterSlotUi>();

            slot.OnPointerClick(null);
            Assert.NotEmpty(ui.gameObject.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Single(x => x.name == "_emotionText").text);

            var squirrel = Player.Zoo["squirrel"];
            var gold = Player.Wallet.Gold;
            var feeds = 0;
            while (!WindowsStorage.IsShowing<WindowGardenGatherInfo>())
            {
                Assert.True(feeds < 10, "never full");
                ui.FeedClick();
                Window<WindowFeedController>().GetComponentInChildren<PriceAmountObjectController>().SpendClick();
                Client.RunFor(0.1f);
                feeds++;
            }
            Assert.True(squirrel.Fullnessmeter.IsFullness);
            WindowsStorage.Close<WindowGardenGatherInfo>();
            Client.RunFor(0.1f);
            Assert.False(squirrel.HasReward);
            Assert.Equal(gold - squirrel.FeedPrice.Resources[0].Amount * feeds + 20, Player.Wallet.Gold);

            // Without the money for it, a feed shows the shop's offer and changes nothing.
            Player.Wallet.Remove(new AmountObject { ObjectId = "Gold", Amount = Player.Wallet.Gold });
            var fullness = squirrel.Fullnessmeter.Fullness;
            ui.FeedClick();
            Window<WindowFeedController>().GetComponentInChildren<PriceAmountObjectController>().SpendClick();
            Assert.True(WindowsStorage.IsShowing<WindowNoMoneyController>());
            Assert.Equal(fullness, squirrel.Fullnessmeter.Fullness);
        }

        [Fact]
        public void TheArButtonATryTheCatchAndTheClaimGiveTheReward()
        {
            var city = new City();
            var gold = Player.Wallet.Gold;
            city.Header.ArClick();
            Client.RunUntil(() => Window<WindowARController>()?.FreeButton.activeSelf == true);

            Window<WindowARController>().GoToAr();
            Client.RunUntil(() => SceneManager.GetActiveScene().name == "ARScene" && Object.FindObjectOfType<WindowGateController>() == null);
            new GameObject("AR").AddComponent<AugmentedRealityMain>().Catch();
            Window<WindowCatchAllController>().ClickTake();
            Client.RunUntil(() => SceneManager.GetActiveScene().name == "CityScene");

            Assert.Equal(gold + 100, Player.Wallet.Gold);
            Assert.Null(_game.AugmentManager.Reward);
            Assert.Null(Player.AugmentedReality.Reward);
            // The server gave it once.
            NetManager.ClaimAugmentRealityNetResponse refused = null;
            _game.netManager.ClaimAugmentReality(null, x => refused = x);
            Client.RunUntil(() => refused != null);
            Assert.Equal(AgumentRealityClaimOperationState.NoRewardToClaim, refused.OperationState);

            // The next sign-in's profile tells when the next free try comes.
            _game.AugmentManager.AugumentFreeTryTime = null;
            NetManager.GetProfileDataNetResponse profile = null;
            _game.netManager.GetProfileData(x => profile = x, null);
            Client.RunUntil(() => profile != null);
            _game.InitDynamicData(profile.ResponseData.Profile);
            Assert.InRange(_game.AugmentManager.AugumentFreeTryTime.Value, DateTime.UtcNow.AddMinutes(59), DateTime.UtcNow.AddMinutes(60));
        }

        [Fact]
        public void ABonusPackBoughtAndChosenBeforeALevelPutsItsItemsOnTheBoard()
        {
            var city = new City();
            Client.RunFor(0.1f);
            var match3 = GlobalsController.Instance.Match3Controller;
            match3.OpenStartMatch3Window(false);
            var pack = Object.FindObjectsOfType<BonusPackAmountController>().Single(x => x.ObjectId == "pack_dynamitBundle");

            // An empty pack offers itself in the shop; bought, it is chosen.
            pack.OnPointerClick(null);
            Window<WindowShopItemInfoController>().BuyClick();
            Assert.True(pack.Selected());
            Window<WindowStartMatch3Controller>().PlayClick();
            Client.RunUntil(() => SceneManager.GetActiveScene().name == "Match3Scene");
            Match3Tests.LoadBoard();
            Client.RunUntil(() => match3.Game != null);
            Client.RunFor(3);

            var board = ((Math3Bridge.Match3Game) match3.Game).level;
            Assert.Equal(3, board.cells.Count(x => x.childItem?.id == (int) Shared.StaticData.Types.StaticSubtypes.Bomb));
        }

        [Fact]
        public void ASecondGoldVideoInsideTheCooldownIsRefusedAndPaysNothing()
        {
            var ads = GlobalsController.Instance.AppodealController;
            var gold = Player.Wallet.Gold;
            ads.ShowRewardedVideo(AdRewardType.Gold);
            Client.RunUntil(() => Player.Wallet.Gold > gold);
            Assert.Equal(gold + 25, Player.Wallet.Gold);

            ads.ShowRewardedVideo(AdRewardType.Gold);
            AwaitUnshownAnswer();

            Assert.Equal(gold + 25, Player.Wallet.Gold);
        }

        [Fact]
        public void SettingsBindAFacebookAccountAndUnbindIt()
        {
            var city = new City();
            var local = LocalManager.instance.localStaticDataManager;
            city.Settings.SettingsClick();
            var settings = Window<WindowSettingsController>();

            settings.BindClick();
            Client.RunUntil(() => local.GetSocialDataAuth(SocialType.Facebook) != null);
            var social = local.GetSocialDataAuth(SocialType.Facebook);
            // The bind that the login sent has its answer by then.
            AwaitUnshownAnswer();
            Assert.Equal(SocialBindOperationState.AllreadyBinded, Bind(social).OperationState);

            settings.UnbindClick();
            Client.RunUntil(() => local.GetSocialDataAuth(SocialType.Facebook) == null);
            // The server let the account go, and the next start signs in as a guest.
            NetManager.UnbindSocialNetResponse unbound = null;
            _game.netManager.UnbindSocial(SocialType.Facebook, null, null, null, x => unbound = x);
            Client.RunUntil(() => unbound != null);
            Assert.Equal(SocialUnbindOperationState.NotBinded, unbound.OperationState);
        }

        /// <summary>
        /// Binds the account again: the refusal, or null when the server took it.
        /// </summary>
        private NetManager.BindSocialNetResponse Bind(SocialAuthData social)
        {
            NetManager.BindSocialNetResponse refused = null;
            var done = false;
            _game.netManager.BindSocial(SocialType.Facebook, social.socialId, social.socialToken, x => done = true, x => refused = x);
            Client.RunUntil(() => done || refused != null);
            return refused;
        }

        [Fact]
        public void TurningTheSoundOffMutesTheMusicThatPlays()
        {
            var city = new City();
            city.Settings.SettingsClick();
            var toggle = Window<WindowSettingsController>().gameObject.GetComponentsInChildren<UnityEngine.UI.Toggle>().Single(x => x.name == "_soundToggle");

            toggle.isOn = false;

            Assert.True(GameObject.Find("Music").GetComponent<AudioSource>().mute);
            Assert.True(SoundManager.GetSoundMuted());
        }
    }
}
