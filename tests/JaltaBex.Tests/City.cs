using System.Linq;
using UnityEngine;

namespace JaltaBex.Tests
{
    /// <summary>
    /// What the city scene holds for the jobs, created and joined as the scene joins them once the
    /// start has reached the city: the camera, the city's globals, the alley with its scroller,
    /// hills and piñata, the header panel, the booster figures with their reward boxes, the
    /// settings button and the buttons that the tutorial marks.
    /// </summary>
    internal class City
    {
        public readonly AlleyController Alley;
        public readonly HeaderPanelController Header;
        public readonly RewardStorageController Rewards;
        public readonly SettingsController Settings;

        public City()
        {
            var root = new GameObject("CityScene");
            root.SetActive(false);
            Add<Camera>(root).gameObject.tag = "MainCamera";
            // The art's objects behind a controller's fields are blank placeholders.
            var globals = Object.Instantiate(Resources.Load<GlobalsCityController>("CityScene/Globals"), root.transform);
            var scroller = globals.ScreenScrollDraggerController.scrollTweenCity;
            scroller.gameObject.AddComponent<Animator>();

            Alley = Add<AlleyController>(root);
            Alley.scroller = scroller;
            Alley.hills = Enumerable.Range(0, 4).Select(x => Add<AlleyHillController>(Alley.gameObject)).ToList();
            Alley.hills.ForEach(x => x.contentContainer = x.transform);
            Alley.Pinata = Add<Pinata>(Alley.gameObject);
            Alley.BackGroundContainer = Add<Transform>(Alley.gameObject);

            Header = Add<HeaderPanelController>(root);
            Header.AlleyController = Alley;
            var boosters = Add<BoosterStorageController>(root);
            Rewards = Add<RewardStorageController>(root);
            boosters.goosePrefab = Resources.Load<BoosterController>("CityScene/Goose").gameObject;
            boosters.container = boosters.transform;
            boosters.rewardStorage = Rewards;
            Rewards.reward1Prefab = Resources.Load<RewardController>("CityScene/Reward").gameObject;
            Rewards.container = Rewards.transform;
            Settings = Add<SettingsController>(root);
            // The buttons that the tutorial marks: the match-3 play button and the hill's slots.
            Add<TutorialUiButton>(root).Type = TutorialButtonTypes.OpenStartMatch3Window;
            Add<TutorialUiButton>(root).Type = TutorialButtonTypes.OpenHillSlotsWindow;
            Add<CitySceneController>(root);
            root.SetActive(true);
        }

        private static T Add<T>(GameObject parent) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.SetParent(parent.transform);
            return go.AddComponent<T>();
        }
    }
}
