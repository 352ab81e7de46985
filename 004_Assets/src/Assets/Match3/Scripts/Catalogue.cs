/*
 * Holds static, process-wide settings and service references for the match-3 scene, and turns the
 * game's catalogue on once everything it needs is present. init creates a Timers object and stores
 * the stage and a completion event. If StaticSingleton is already ready it completes at once;
 * otherwise it starts loading static data and completes from that load's callback. Completion
 * fires the outside event and then calls update. The three helper setters also call update, so the
 * helpers and the stage may arrive in any order. dispose clears the stage, the listener and the
 * resource helper, then disables the catalogue.
 */
using Assets.Match3.Scripts.Levels;
using Assets.Match3.Scripts.Managers;
using Assets.Match3.Scripts.StaticData;
using Assets.Match3.Scripts.Utilities;
using Math3Bridge;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Match3.Scripts {
    public class Catalogue {
        public static int FIELD_SIZE_X = 9;
        public static int FIELD_SIZE_Y = 12;
        public static int MAX_FIELD_SIZE_X = 9;
        public static int MAX_FIELD_SIZE_Y = 12;
        public static bool test;
        public const float HINT_TIME = 5;
        public const float IDLE_TIME = 3;
        public const float ITEM_SIZE_X = 1;
        public const float ITEM_SIZE_Y = 1;
        public const int SHOVEL_ID = 500;
        public const float DEFAULT_RATIO = 0.5625f;
        public static SceneBounds bounds;
        private static ResourceHelper _resourceHelper;
        private static EffectsHelper _effectsHelper;
        private static SoundHelper _soundHelper;
        public const int RESOLUTION = 100;
        private static Stage _stage;
        private static UnityEvent _completeListener;
        private static StaticSingleton _staticData;
        /// <summary>
        /// Setting any helper re-runs update, so whichever of the three helpers or the static-data
        /// callback comes last is what enables the catalogue.
        /// </summary>
        public static ResourceHelper resourceHelper {
            get { return _resourceHelper; }
            set {
                _resourceHelper = value;
                update();
            }
        }
        public static EffectsHelper effectsHelper {
            get { return _effectsHelper; }
            set {
                _effectsHelper = value;
                update();
            }
        }
        public static SoundHelper soundHelper {
            get { return _soundHelper; }
            set {
                _soundHelper = value;
                update();
            }
        }

        public static void init(Stage stage, UnityEvent completeListener) {
            // A new Timers GameObject is made on every call to init, so calling init twice leaves
            // two of them in the scene.
            new GameObject("Timers").AddComponent<Timers>();
            _stage = stage;
            _completeListener = completeListener;

            // When static data is already loaded, the completion handler runs synchronously inside
            // init, after _stage and _completeListener have been assigned.
            if (StaticSingleton.ready) {
                staticCompleteHandler();
            } else {
                initStaticData();
            }
        }

        private static void initStaticData() {
            // Loading starts at most once, so a repeated call while _staticData is set registers
            // no second handler.
            if (_staticData != null) {
                return;
            }
            _staticData = StaticSingleton.instance;

            var completeEvent = new UnityEvent();
            completeEvent.AddListener(staticCompleteHandler);
            // Passes the stage stored by init, which is why init assigns _stage before it can
            // reach this call.
            _staticData.init(completeEvent, stage);
        }

        private static void update() {
            // All four must be non-null. Missing any one makes this a no-op until a later setter
            // or the completion handler calls it again.
            if (stage != null && _resourceHelper != null && _effectsHelper != null && _soundHelper != null) {
                Match3GameSingleton.enableCatalogue();
            }
        }

        private static void staticCompleteHandler() {
            // Relies on init having stored the listener. The outside listener always runs before
            // update can enable the catalogue.
            _completeListener.Invoke();
            update();
        }

        public static Stage stage {
            get { return _stage; }
        }

        public static void dispose() {
            _stage = null;
            _completeListener = null;
            _resourceHelper = null;
            Match3GameSingleton.disableCatalogue();
        }
    }
}
