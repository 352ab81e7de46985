using System;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using JaltaBex.Client;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace JaltaBex.Start
{
    /// <summary>
    /// Does the engine's part of a launch: names the data folders, creates what the first scene
    /// holds, presses the main menu's play button and runs the frames until the city scene is up.
    /// </summary>
    public static class Program
    {
        private const float ClipTime = 0.5f;

        public static int Main(string[] args)
        {
            Engine.DataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "004_Assets");
            Engine.PersistentDataPath = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "JaltaBex"));
            return Run(TimeSpan.FromSeconds(120));
        }

        /// <summary>
        /// 0 once the city scene is active with the player loaded; 1 when the sign-in shows an
        /// error; 2 when the time limit passes first.
        /// </summary>
        public static int Run(TimeSpan limit)
        {
            string error = null;
            WindowsStorage.OnShowWindow += window =>
            {
                if (window is WindowErrorController || window is WindowErrorInternetUnavailableController ||
                    window is WindowErrorReloadAppController || window is WindowErrorUpdateAppController)
                    error = window.GetType().Name;
            };

            var globals = CreateFirstScene();
            Engine.Frame();
            globals.sceneChangerController.MainMenuToAlley();

            var clock = Stopwatch.StartNew();
            while (error == null && clock.Elapsed < limit && !Engine.QuitRequested)
            {
                if (SceneManager.GetActiveScene().name == globals.sceneChangerController.citySceneName && GameManager.Instance?.playerBl != null)
                {
                    Debug.Log($"Reached {SceneManager.GetActiveScene().name} as player {GameManager.Instance.playerBl.Id}");
                    return 0;
                }
                Frame();
                System.Threading.Thread.Sleep(1);
            }
            Debug.LogError(error != null ? $"Sign-in failed: {error}" : "The city scene was not reached in time");
            return error != null ? 1 : 2;
        }

        /// <summary>
        /// The object with GlobalsController and the controllers that its fields name, plus the
        /// camera, the event system and the UI canvas of the first scene.
        /// </summary>
        public static GlobalsController CreateFirstScene()
        {
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<MainUICanvas>();

            var go = new GameObject("Globals");
            go.SetActive(false);
            var globals = go.AddComponent<GlobalsController>();
            globals.sceneChangerController = go.AddComponent<SceneChagerController>();
            globals.camerasController = go.AddComponent<CamerasController>();
            globals.netController = go.AddComponent<NetController>();
            go.AddComponent<PingController>();
            go.AddComponent<AsyncContainerController>();
            globals.localController = go.AddComponent<LocalController>();
            globals.tickController = go.AddComponent<TickController>();
            globals.Match3Controller = go.AddComponent<Match3Controller>();
            globals.gateController = go.AddComponent<GateController>();
            globals.AppodealController = go.AddComponent<AppodealController>();
            globals.IapTree = go.AddComponent<IAPTree>();
            go.SetActive(true);
            return globals;
        }

        /// <summary>
        /// One frame, with the gate's and the watering cans' clips played as the engine would play
        /// them.
        /// </summary>
        public static void Frame()
        {
            PlayGateClips();
            PlayCanClips();
            Engine.Frame();
        }

        /// <summary>
        /// The gate's animator has no clips here: as its clips' events would, each gate animation
        /// ends through WGateAnimatorController once a clip's time has passed.
        /// </summary>
        private static void PlayGateClips()
        {
            foreach (var gate in UnityEngine.Object.FindObjectsOfType<WindowGateController>())
            {
                var animator = gate.Animator.gameObject;
                if (animator.GetComponent<WGateAnimatorController>() == null)
                    animator.AddComponent<WGateAnimatorController>().WindowGateController = gate;
                if (ClipEnded(gate, gate.isOpening || gate.isClosing))
                    animator.SendMessage(gate.isClosing ? "CloseComplete" : "OpenComplete");
            }
        }

        /// <summary>
        /// A watering can's clip runs while its animator is enabled, and its event ends the can.
        /// </summary>
        private static void PlayCanClips()
        {
            foreach (var can in UnityEngine.Object.FindObjectsOfType<GardenWateringCan>())
            {
                if (ClipEnded(can, can.GetComponent<Animator>().enabled))
                    can.gameObject.SendMessage("OnAnimationComplete");
            }
        }

        /// <summary>
        /// True once a clip's time has passed since the owner began to play.
        /// </summary>
        private static bool ClipEnded(Component owner, bool playing)
        {
            if (!playing)
                ClipStarts.Remove(owner);
            else if (!ClipStarts.TryGetValue(owner, out var start))
                ClipStarts[owner] = Time.time;
            else if (Time.time - start >= ClipTime)
            {
                ClipStarts.Remove(owner);
                return true;
            }
            return false;
        }

        private static readonly System.Collections.Generic.Dictionary<Component, float> ClipStarts =
            new System.Collections.Generic.Dictionary<Component, float>();
    }
}
