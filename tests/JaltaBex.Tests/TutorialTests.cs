/*
 * Drives the tutorial through the running client, acting as a player would. Each test starts the
 * program anew, attaches the city's controller or builds a City, then presses tutorial buttons and
 * windows. It checks the step state and the JSON progress file the tutorial saves. The Engine
 * collection keeps these tests from running in parallel with others in it, since they share static
 * controllers and windows.
 */
using System;
using System.IO;
using System.Linq;
using JaltaBex.Client;
using JaltaBex.Start;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace JaltaBex.Tests
{
    /// <summary>
    /// The tutorial as the city scene's controller joins it, after the start reaches the city.
    /// </summary>
    [Collection("Engine")]
    public class TutorialTests
    {
        /// <summary>
        /// Name of the progress file, relative to Engine.PersistentDataPath.
        /// </summary>
        private static readonly string SaveFile = "tutorialData.json";

        public TutorialTests()
        {
            // xUnit builds a new instance for each test, so every test starts from a reset client
            // and a program run that must exit with 0 within 30 seconds.
            Client.Reset();
            Assert.Equal(0, Program.Run(TimeSpan.FromSeconds(30)));
        }

        private static void JoinCity()
        {
            new GameObject("City").AddComponent<CitySceneController>();
            // A few frames, as the match-3 static data that the city starts loading takes them.
            Engine.RunUntil(() => false, 3);
        }

        /// <summary>
        /// Reads the saved progress, and throws if the file has not been written yet.
        /// </summary>
        private static JObject Saved() => JObject.Parse(File.ReadAllText(Path.Combine(Engine.PersistentDataPath, SaveFile)));

        [Fact]
        public void TheFirstStepShowsItsWindowAndClosingItCompletesAndSavesTheStep()
        {
            JoinCity();

            Assert.True(WindowsStorage.IsShowing<WindowIntro>());
            // Showing the first window alone writes no progress file.
            Assert.False(File.Exists(Path.Combine(Engine.PersistentDataPath, SaveFile)));

            WindowsStorage.Close<WindowIntro>();
            // One frame lets the close take effect before the step state is read.
            Engine.Frame();

            Assert.False(WindowsStorage.IsShowing<WindowIntro>());
            Assert.True(TutorialController.IsStepComplete(TutorialStepNames.Intro));
            Assert.True(TutorialController.GetStepById(TutorialStepNames.PreStartMatch3FirstTime).IsReady);
            var saved = Saved();
            Assert.Equal(GameManager.Instance.playerBl.Id, (string) saved["UserId"]);
            Assert.True((bool) saved["CompleteSteps"][TutorialStepNames.Intro]);
        }

        [Fact]
        public void TheIntrosSkipButtonSkipsTheTutorialAndGivesTheCanvasItsScalingBack()
        {
            var scaler = MainUICanvas.Instance.gameObject.AddComponent<UnityEngine.UI.CanvasScaler>();
            scaler.matchWidthOrHeight = 0.5f;
            JoinCity();
            // While the tutorial runs, the canvas matches height fully (1); skipping must restore
            // the 0.5 set above.
            Assert.Equal(1, scaler.matchWidthOrHeight);

            Object.FindObjectOfType<WindowIntro>().SkipTutorial();
            Engine.Frame();

            Assert.True(TutorialController.IsComplete);
            Assert.False(WindowsStorage.IsShowing<WindowIntro>());
            Assert.Equal(0.5f, scaler.matchWidthOrHeight);
        }

        [Fact]
        public void APlayerAtTheSkipLevelHasTheTutorialSkipped()
        {
            // The level is set before the city joins, and the test expects the tutorial to be
            // complete once it does, with the first match-3 step saved.
            GameManager.Instance.playerBl.Match3.Data.Level = 39;

            JoinCity();

            Assert.True(TutorialController.IsComplete);
            Assert.False(WindowsStorage.IsShowing<WindowIntro>());
            Assert.True((bool) Saved()["CompleteSteps"][TutorialStepNames.PreStartMatch3FirstTime]);
        }

        /// <summary>
        /// The marked button that the tutorial shows, pressed once it is drawn on top.
        /// </summary>
        private static TutorialUiButton Press(TutorialButtonTypes type)
        {
            // A tenth of a second lets the step register and draw its button first.
            Client.RunFor(0.1f);
            // Last picks the newest live registration of that type, since entries can be null; it
            // throws if none matches.
            var button = (TutorialUiButton) TutorialController.RegisteredButtons.Last(x => x != null && x.Type == type);
            button.OnPointerClick(null);
            return button;
        }

        [Fact]
        public void TheFourRoundsOfPlayAndBuildRunToTheirEnd()
        {
            var city = new City();
            Client.RunFor(0.1f);
            WindowsStorage.Close<WindowIntro>();
            var match3 = GlobalsController.Instance.Match3Controller;
            // Each round plays one match-3 level and builds one hill slot, and its name completes
            // the step id checked at the end of the round.
            foreach (var round in new[] { "FirstTime", "SecondTime", "ThirdTime", "FourthTime" })
            {
                Press(TutorialButtonTypes.OpenStartMatch3Window);
                // The tutorial's window stands on a canvas of the scene.
                Assert.Same(Object.FindObjectOfType<TutorUICanvas>(), TutorUICanvas.Instance);
                match3.OpenStartMatch3Window(false);
                Press(TutorialButtonTypes.PlayMatch3);
                var board = Match3Tests.PlayToBoard(match3);
                // A move starts the level, and the debug win ends it as the target would.
                var swap = Match3Tests.Swaps(board).First(x => x.lined >= 0);
                board.swap(swap.a, swap.b);
                Client.RunFor(3);
                match3.WinHack();
                Object.FindObjectOfType<WindowWinMatch3Controller>().ContinueClick();
                // Waits until the city scene is active again and the gate window is gone before
                // touching city objects.
                Client.RunUntil(() => SceneManager.GetActiveScene().name == "CityScene" && Object.FindObjectOfType<WindowGateController>() == null);

                // The city scene has come back, so a fresh City is built instead of reusing the
                // earlier one.
                city = new City();
                Client.RunFor(1);
                Press(TutorialButtonTypes.OpenHillSlotsWindow);
                city.Alley.ScrollToCurrentHill(null);
                Client.RunUntil(() => WindowsStorage.IsShowing<WindowUpgradeSlotController>());
                // Turning the toggle on selects the slot that the build button then pays for.
                Press(TutorialButtonTypes.ChooseHillSlot).GetComponent<SlotStageItem>().ToggleButton.isOn = true;
                Press(TutorialButtonTypes.BuildHillSlot).GetComponent<PriceAmountObjectController>().SpendClick();
                Client.RunFor(0.5f);
                Assert.True(TutorialController.IsStepComplete("TutorialStepBuildSlot" + round), round);
            }

            var hill = GameManager.Instance.playerBl.ParkManager.GetHillById("hill_1");
            // Four builds in all: three stages on the first slot and one on the second, after four
            // won levels.
            Assert.Equal(3, hill.Slots[0].CurrentStageIndex);
            Assert.Equal(1, hill.Slots[1].CurrentStageIndex);
            Assert.Equal(4, GameManager.Instance.playerBl.Match3.GameLevel);
        }
    }
}
