/*
 * Drives the city scene's player-facing jobs from end to end. The constructor resets the engine,
 * which gives every test a fresh saved-data folder and so a new guest player. It then runs the
 * start program, which must return 0 within 30 seconds, and keeps the GameManager that the start
 * leaves. A test builds the scene's parts with City and calls the handlers that a tap would call.
 * It advances the game with Client.RunFor, RunUntil or AwaitUnshownAnswer, which tick frames
 * against the test server. It checks the player's business-logic object, the windows found by type
 * and the answers asked of the server directly. The Engine collection runs these tests one at a
 * time because they share the engine's static state.
 */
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
        /// <summary>
        /// The instance that this test's start left. Restart replaces GameManager.Instance, so the
        /// settings test reads GameManager.Instance after each restart instead of this field.
        /// </summary>
        private readonly GameManager _game;

        public CityTests()
        {
            // Reset must come before Run: it points the engine at a new saved-data folder, so the
            // start signs in as a new guest and not as the previous test's player.
            Client.Reset();
            Assert.Equal(0, Program.Run(TimeSpan.FromSeconds(30)));
            _game = GameManager.Instance;
        }

        /// <summary>
        /// Read through _game each time rather than cached, so it reflects whatever player object
        /// the game holds at that moment.
        /// </summary>
        private Shared.Bl.Player Player => _game.playerBl;

        /// <summary>
        /// FindObjectOfType gives null when no such window is open. That is why the AR test waits
        /// on it with ?. before the window exists.
        /// </summary>
        private static T Window<T>() where T : BaseWindowController => Object.FindObjectOfType<T>();

        [Fact]
        public void ABoosterThatEndsLeavesARewardBoxThatIsClaimed()
        {
            var city = new City();
            // One booster is given straight to the player's business logic, and a second of game
            // time lets the scene spawn its figure.
            Player.Steward.TakeObjectPack(new ObjectPack { Boosters = new[] { new AmountObject { ObjectId = "Metio4Booster", Amount = 1 } } });
            Client.RunFor(1);
            var figure = Object.FindObjectOfType<BoosterController>();
            Assert.NotNull(figure);

            // The booster's time runs out, and the timer's next beat ends it.
            figure.manager.Action.Duration = 1;
            Client.RunFor(2);
            Assert.Null(Object.FindObjectOfType<BoosterController>());
            var box = Object.FindObjectOfType<RewardController>();
            // The id is kept before the claim, so the last line can try the same claim a second
            // time.
            var reward = box.manager.Id;
            var gold = Player.Wallet.Gold;

            // Tapping the box opens the reward window, and its claim needs a tenth of a second for
            // the answer to land.
            box.ClickHandler();
            Window<WindowBoosterRewardController>().ClaimClick();
            Client.RunFor(0.1f);

            Assert.Equal(gold + 50, Player.Wallet.Gold);
            Assert.Null(Object.FindObjectOfType<RewardController>());
            Assert.Empty(Player.BoosterKeeper.Rewards);
            // Once the reward has been claimed and removed, claiming its id again throws instead
            // of paying twice.
            Assert.Throws<InvalidOperationException>(() => Player.BoosterKeeper.ClaimReward(reward, Player.Steward));
        }

        [Fact]
        public void ATappedCharacterShowsAnEmotionAndFedFullGivesItsLuckyBox()
        {
            // The slot's stage is changed before the scene is built, so the slots that the scene
            // creates already show it. The Single below needs exactly one slot to show the
            // squirrel.
            Player.ParkManager.GetHillById("hill_1").Slots[1].ChangeStage(0, Player.Steward);
            var city = new City();
            Client.RunFor(0.1f);
            var slot = Object.FindObjectsOfType<Slot>().Single(x => x.CurrentOption == "squirrel");
            var ui = slot.GetComponentInChildren<CharacterSlotUi>();

            slot.OnPointerClick(null);
            // A fresh player is greeted with the name that the account came with.
            Assert.False(Player.IsNicknameSetted);
            Assert.NotEmpty(Player.Nickname);
            Assert.Equal($"Hello, {Player.Nickname}!", ui.gameObject.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Single(x => x.name == "_emotionText").text);

            var squirrel = Player.Zoo["squirrel"];
            var gold = Player.Wallet.Gold;
            var feeds = 0;
            // Feeds until the gather-info window appears. Ten feeds without it fail the test
            // rather than loop forever.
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
            // Closing the gather window takes the lucky box, so the character no longer holds a
            // reward.
            Assert.False(squirrel.HasReward);
            // Each feed costs the first price resource, and the box adds 20. For example, with a
            // price of 5 and 3 feeds, the gold ends 15 lower and then 20 higher, a net gain of 5.
            Assert.Equal(gold - squirrel.FeedPrice.Resources[0].Amount * feeds + 20, Player.Wallet.Gold);

            // Without the money for it, a feed shows the shop's offer and changes nothing.
            Player.Wallet.Remove(new AmountObject { ObjectId = "Gold", Amount = Player.Wallet.Gold });
            // The fullness is read after all gold is removed, so the check below shows that the
            // refused feed left it unchanged.
            var fullness = squirrel.Fullnessmeter.Fullness;
            ui.FeedClick();
            Window<WindowFeedController>().GetComponentInChildren<PriceAmountObjectController>().SpendClick();
            Assert.True(WindowsStorage.IsShowing<WindowNoMoneyController>());
            Assert.Equal(fullness, squirrel.Fullnessmeter.Fullness);
        }

        [Fact]
        public void AnAlleyBuiltWholeAfterItsScreenWasHiddenAndShownAgainOffersThePinata()
        {
            var city = new City();
            Client.RunFor(0.1f);
            // Turning the alley's object off and on runs its disable and enable before the alley
            // is built, so the pinata check holds across that cycle.
            city.Alley.gameObject.SetActive(false);
            city.Alley.gameObject.SetActive(true);

            RulesTests.BuildWholeAlley(Player, Player.ParkManager.Current.CurrentAlley);

            Assert.True(WindowsStorage.IsShowing<WindowAlleyCompleteAnimController>());
        }

        [Fact]
        public void AnOptionPreviewedInTheUpgradeWindowStandsInPlaceOfTheSlot()
        {
            var city = new City();
            Client.RunFor(0.1f);
            // The scroll is given no callback. The test waits, however many frames it takes, until
            // the upgrade window shows.
            city.Alley.ScrollToCurrentHill(null);
            Client.RunUntil(() => WindowsStorage.IsShowing<WindowUpgradeSlotController>());
            var number = Player.ParkManager.GetHillById("hill_1").CurrentSlot.Number;
            // Slot numbers repeat across hills, so the slot is matched by both its number and its
            // hill's id.
            var built = Object.FindObjectsOfType<Slot>().Single(x => x.Number == number && x.GetComponentInParent<Hill>().StaticId == "hill_1");

            // Turning on the first stage item previews that option. The built slot's object must
            // then be hidden while the preview stands in its place.
            Object.FindObjectsOfType<SlotStageItem>().First().ValueChange(true);
            Client.RunFor(0.1f);

            Assert.False(built.gameObject.activeSelf);
        }

        [Fact]
        public void TheArButtonATryTheCatchAndTheClaimGiveTheReward()
        {
            var city = new City();
            var gold = Player.Wallet.Gold;
            city.Header.ArClick();
            // The condition uses ?. because the AR window does not exist for the first frames;
            // until then the comparison with true is false.
            Client.RunUntil(() => Window<WindowARController>()?.FreeButton.activeSelf == true);

            Window<WindowARController>().GoToAr();
            // The catch may only happen once the AR scene is active and the gate window has
            // closed.
            Client.RunUntil(() => SceneManager.GetActiveScene().name == "ARScene" && Object.FindObjectOfType<WindowGateController>() == null);
            new GameObject("AR").AddComponent<AugmentedRealityMain>().Catch();
            Assert.Equal("You caught gold!", Window<WindowCatchAllController>().gameObject.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Single(x => x.name == "_windowCatchDesc").text);
            Window<WindowCatchAllController>().ClickTake();
            Client.RunUntil(() => SceneManager.GetActiveScene().name == "CityScene");

            // The catch paid 100 gold, and neither the client's nor the player's reward is left
            // pending.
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
            // The next free try falls between 59 and 60 minutes from now.
            Assert.InRange(_game.AugmentManager.AugumentFreeTryTime.Value, DateTime.UtcNow.AddMinutes(59), DateTime.UtcNow.AddMinutes(60));
        }

        /// <summary>
        /// The private field must be declared on the window's own class: GetField with these flags
        /// does not return private fields that base classes declare, and a missing field leads to a
        /// NullReferenceException.
        /// </summary>
        private static GameObject AdButton(Component window) =>
            (GameObject) window.GetType().GetField("_adButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(window);

        /// <summary>
        /// The subtype name is parsed into the enum, and cells with no item never match. For
        /// example, "Bomb" counts the cells whose item id equals (int)StaticSubtypes.Bomb. A name
        /// that is not in the enum throws.
        /// </summary>
        private static int OnBoard(Assets.Match3.Scripts.Managers.Level board, string subtype) =>
            board.cells.Count(x => x.childItem?.id == (int) Enum.Parse<Shared.StaticData.Types.StaticSubtypes>(subtype));

        [Fact]
        public void ABonusPackBoughtAndChosenBeforeALevelPutsItsItemsOnTheBoard()
        {
            var city = new City();
            Client.RunFor(0.1f);
            var match3 = GlobalsController.Instance.Match3Controller;
            match3.OpenStartMatch3Window(false);
            // The shovel is not among the packs to take: the board does not place it.
            Assert.DoesNotContain(Object.FindObjectsOfType<BonusPackAmountController>(), x => x.ObjectId == "pack_shovel");
            // Single fails unless exactly one dynamite pack is offered.
            var pack = Object.FindObjectsOfType<BonusPackAmountController>().Single(x => x.ObjectId == "pack_dynamitBundle");

            // An empty pack offers itself in the shop; bought, it is chosen.
            pack.OnPointerClick(null);
            Window<WindowShopItemInfoController>().BuyClick();
            // The purchase alone marks the pack as chosen, with no second tap.
            Assert.True(pack.Selected());

            var board = Match3Tests.PlayToBoard(match3);
            // Level 1's tutorial holds the items until its swap is made.
            board.swap(board.getCell(4, 3), board.getCell(4, 4));
            Client.RunFor(5);
            // The dynamite bundle leaves three bombs on the board once level 1's tutorial swap has
            // let the items through.
            Assert.Equal(3, OnBoard(board, "Bomb"));
        }

        [Fact]
        public void TheStartWindowsVideoPutsTheWonPacksItemsOnTheBoard()
        {
            var city = new City();
            Client.RunFor(0.1f);
            var match3 = GlobalsController.Instance.Match3Controller;
            match3.OpenStartMatch3Window(false);
            // On the first level the start window hides its video button.
            Assert.False(AdButton(Window<WindowStartMatch3Controller>()).activeSelf);
            WindowsStorage.Close<WindowStartMatch3Controller>();
            Client.RunFor(0.1f);
            // The video is offered from the second level.
            Player.Match3.StartGame();
            Player.Match3.Win(Player.Steward, new AmountObject { ObjectId = "Gold", Amount = 0 });
            match3.OpenStartMatch3Window(false);
            Assert.True(AdButton(Window<WindowStartMatch3Controller>()).activeSelf);

            Window<WindowStartMatch3Controller>().ShowAdClick();
            Client.RunUntil(() => match3.AdViewBonusPacks.Any());
            // Only the first won pack's contents are checked. Each object's id must name a board
            // subtype, since OnBoard parses it.
            var won = _game.staticStorage.Get<Shared.StaticData.Pack>(match3.AdViewBonusPacks[0].ObjectId).Objects;

            var board = Match3Tests.PlayToBoard(match3);
            // Each won object's amount must equal the count of its subtype on the board.
            Assert.All(won, x => Assert.Equal((int) x.Amount, OnBoard(board, x.ObjectId)));
        }

        [Fact]
        public void TheNoLivesWindowsVideoGivesALife()
        {
            var city = new City();
            Client.RunFor(0.1f);
            // A game is started before each wasted life, and the loop runs until no lives are
            // left.
            while (Player.Match3.Lives > 0)
            {
                Player.Match3.StartGame();
                Player.Match3.WasteLive();
            }
            city.Header.Match3BuyLivesClick();
            var window = Window<WindowNoLivesMatch3Controller>();
            Assert.True(AdButton(window).activeSelf);

            window.ShowAdClick();
            // The video gives exactly one life; the test times out if the count never reaches 1.
            Client.RunUntil(() => Player.Match3.Lives == 1);
        }

        [Fact]
        public void TheShopsGoldVideoPaysAndASecondInsideTheCooldownIsRefused()
        {
            var city = new City();
            var gold = Player.Wallet.Gold;
            city.Header.ShopClick();
            var shop = Window<WindowShopController>();
            Assert.True(AdButton(shop).activeSelf);
            shop.ShowAdClick();
            Client.RunUntil(() => Player.Wallet.Gold > gold);
            // One video pays 25 gold.
            Assert.Equal(gold + 25, Player.Wallet.Gold);

            // Inside the cooldown the shop offers no video, and the server pays none.
            shop.Init();
            Assert.False(AdButton(shop).activeSelf);
            shop.ShowAdClick();
            // The refusal changes nothing on screen, so the test waits half a second of real time
            // before checking that the gold has not moved.
            Client.AwaitUnshownAnswer();
            Assert.Equal(gold + 25, Player.Wallet.Gold);
        }

        [Fact]
        public void AGatheredGardenSlotShowsItsNewPhaseOnceTheCanIsDone()
        {
            // The garden scene's controller, with its UI controller joined to it in place of the
            // blank one that the placeholder holds.
            var garden = Object.Instantiate(Resources.Load<GardenController>("GardenScene/Garden"));
            // The UI controller's private field is swapped to the loaded garden controller, and
            // the placeholder that it held is turned off.
            var field = typeof(GardenUiController).GetField("_gardenController", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var ui = garden.GetComponentInChildren<GardenUiController>();
            ((GardenController) field.GetValue(ui)).gameObject.SetActive(false);
            field.SetValue(ui, garden);
            Client.RunFor(0.1f);
            var slot = Object.FindObjectsOfType<GardenSlotController>().First();
            // Single throws unless the flower container holds exactly one child, so each phase's
            // art must replace the previous art rather than sit beside it.
            Transform Art() => slot.gameObject.GetComponentsInChildren<Transform>().Single(x => x.parent?.name == "_flowerContainer");

            slot.OnPointerClick(null);
            Client.RunFor(2);
            // Two seconds after the first tap, the slot is a plotlet and its art is named after
            // that phase.
            Assert.Equal(GardenSlotPhases.Plotlet, slot.Phase);
            Assert.StartsWith("Plotlet", Art().name);

            // The second tap gathers and opens the info window. Once the window is closed, a
            // second of game time brings the plant, whose art is named after the slot's plot id.
            slot.OnPointerClick(null);
            WindowsStorage.Close<WindowGardenGatherInfo>();
            Client.RunFor(1);
            Assert.Equal(GardenSlotPhases.Plant, slot.Phase);
            Assert.StartsWith(slot.BlSlot.PlotId, Art().name);
        }

        /// <summary>
        /// Starts again from the saved data in that folder, or as a new guest.
        /// </summary>
        private static void Restart(string persistentDataPath = null)
        {
            Client.Reset();
            // Reset has just set a new folder, so with no argument the start signs in as a new
            // guest. With a folder given, the player saved there is restored.
            Engine.PersistentDataPath = persistentDataPath ?? Engine.PersistentDataPath;
            Assert.Equal(0, Program.Run(TimeSpan.FromSeconds(30)));
        }

        private static WindowSettingsController OpenSettings()
        {
            // Every call builds another city, so the settings window opens on whatever scene is
            // current.
            new City().Settings.SettingsClick();
            return Window<WindowSettingsController>();
        }

        /// <summary>
        /// The Facebook login held in local data, or null when none is held.
        /// </summary>
        private static SocialAuthData StoredFacebook => LocalManager.instance.localStaticDataManager.GetSocialDataAuth(SocialType.Facebook);

        [Fact]
        public void SettingsBindAFacebookAccountRefuseItToAnotherPlayerAndUnbindIt()
        {
            // The first player's folder is kept, so that player can be restored later to unbind.
            var first = Engine.PersistentDataPath;
            OpenSettings().BindClick();
            Client.RunUntil(() => StoredFacebook != null);
            // The bind that the login sent was taken: the login stays stored.
            Client.AwaitUnshownAnswer();
            Assert.NotNull(StoredFacebook);
            // A second bind is refused, shows the error and keeps the player's own login.
            Window<WindowSettingsController>().BindClick();
            Client.RunUntil(() => WindowsStorage.IsShowing<WindowErrorController>());
            Assert.Equal("Bind problem", Window<WindowErrorController>().descTF.text);
            Assert.NotNull(StoredFacebook);

            // Another guest is refused the account, and the login it stored is dropped, so its
            // next start signs in as the same guest.
            Restart();
            // The second guest's folder and id are kept to prove that, after the refusal, the next
            // start restores the same guest.
            var second = Engine.PersistentDataPath;
            var guest = GameManager.Instance.playerBl.Id;
            OpenSettings().BindClick();
            Client.RunUntil(() => StoredFacebook != null);
            Client.RunUntil(() => WindowsStorage.IsShowing<WindowErrorController>());
            // The refused login no longer stays stored.
            Assert.Null(StoredFacebook);
            Restart(second);
            Assert.Equal(guest, GameManager.Instance.playerBl.Id);

            Restart(first);
            OpenSettings().UnbindClick();
            Client.RunUntil(() => StoredFacebook == null);
            // The server let the account go, and the next start signs in as a guest.
            NetManager.UnbindSocialNetResponse unbound = null;
            // Asking the server to unbind again returns NotBinded, which shows that the earlier
            // unbind released the account.
            GameManager.Instance.netManager.UnbindSocial(SocialType.Facebook, null, null, null, x => unbound = x);
            Client.RunUntil(() => unbound != null);
            Assert.Equal(SocialUnbindOperationState.NotBinded, unbound.OperationState);
        }

        [Fact]
        public void TurningTheSoundOffMutesTheMusicThatPlays()
        {
            var city = new City();
            city.Settings.SettingsClick();
            // The window stands on a canvas of the scene.
            Assert.Same(Object.FindObjectOfType<MainUICanvas>(), MainUICanvas.Instance);
            var toggle = Window<WindowSettingsController>().gameObject.GetComponentsInChildren<UnityEngine.UI.Toggle>().Single(x => x.name == "_soundToggle");

            toggle.isOn = false;

            // Checks both the Music object's audio source, which is playing, and the sound
            // manager's own flag.
            Assert.True(GameObject.Find("Music").GetComponent<AudioSource>().mute);
            Assert.True(SoundManager.GetSoundMuted());
        }
    }
}
