using System;
using System.IO;
using JaltaBex.Client;
using JaltaBex.Start;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace JaltaBex.Tests
{
    /// <summary>
    /// The tutorial as the city scene's controller joins it, after the start reaches the city.
    /// </summary>
    [Collection("Engine")]
    public class TutorialTests
    {
        private static readonly string SaveFile = "tutorialData.json";

        public TutorialTests()
        {
            Client.Reset();
            Assert.Equal(0, Program.Run(TimeSpan.FromSeconds(30)));
        }

        private static void JoinCity()
        {
            new GameObject("City").AddComponent<CitySceneController>();
            // A few frames, as the match-3 static data that the city starts loading takes them.
            Engine.RunUntil(() => false, 3);
        }

        private static JObject Saved() => JObject.Parse(File.ReadAllText(Path.Combine(Engine.PersistentDataPath, SaveFile)));

        [Fact]
        public void TheFirstStepShowsItsWindowAndClosingItCompletesAndSavesTheStep()
        {
            JoinCity();

            Assert.True(WindowsStorage.IsShowing<WindowIntro>());
            Assert.False(File.Exists(Path.Combine(Engine.PersistentDataPath, SaveFile)));

            WindowsStorage.Close<WindowIntro>();
            Engine.Frame();

            Assert.False(WindowsStorage.IsShowing<WindowIntro>());
            Assert.True(TutorialController.IsStepComplete(TutorialStepNames.Intro));
            Assert.True(TutorialController.GetStepById(TutorialStepNames.PreStartMatch3FirstTime).IsReady);
            var saved = Saved();
            Assert.Equal(GameManager.Instance.playerBl.Id, (string) saved["UserId"]);
            Assert.True((bool) saved["CompleteSteps"][TutorialStepNames.Intro]);
        }

        [Fact]
        public void APlayerAtTheSkipLevelHasTheTutorialSkipped()
        {
            GameManager.Instance.playerBl.Match3.Data.Level = 39;

            JoinCity();

            Assert.True(TutorialController.IsComplete);
            Assert.False(WindowsStorage.IsShowing<WindowIntro>());
            Assert.True((bool) Saved()["CompleteSteps"][TutorialStepNames.PreStartMatch3FirstTime]);
        }
    }
}
