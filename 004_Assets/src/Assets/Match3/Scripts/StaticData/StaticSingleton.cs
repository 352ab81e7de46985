/*
 * Holds the game-wide static data, which is built from the "Data/StaticData" text on the first
 * access to instance. Json.NET parses it first, and Unity's JsonUtility is tried only when that
 * gives null. Assigning objects indexes every object by id for getObject. init then starts one
 * coroutine per asset bundle name, covering static assets, object assets and backgrounds, and
 * every load reports to one shared event. When the count of reports equals the count of names, the
 * levels list and tutorial are loaded and the data is marked ready. After that, levels are read
 * one JSON text asset at a time, and a 0-based level number maps to the 1-based asset name.
 */
using System.IO;
using System.Collections.Generic;
using Assets.Match3.Scripts.Managers;
using Assets.Match3.Scripts.Utilities;
using Assets.Match3.Scripts.Utilities.Tutorial;
using Math3Bridge;
using Math3Bridge.DataManagers;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Match3.Scripts.StaticData
{
    [System.Serializable]
    class StaticSingleton
    {
        /// <summary>
        /// Used only by saveTutorial. The path is relative, so it resolves against the process
        /// working directory.
        /// </summary>
        private const string TUTORIAL_PATH = "Assets/Match3/AssetBundles/Levels";
        private const string TUTORIAL_EXTENTION = "json";
        static StaticSingleton _staticData;
        /// <summary>
        /// These ids default to -1 until JSON sets them. The lazy item and cell properties below
        /// copy the value they hold at their first read.
        /// </summary>
        public int defaultCellId = -1;
        public int lightningId = -1;
        public int expanderId = -1;
        public int defaultBackId = -1;
        public List<string> backgrounds = new List<string>();
        public List<DropItemData> explosive;
        private Dictionary<int, StaticObject> _index = new Dictionary<int, StaticObject>();



        /// <summary>
        /// Every bundle name that init has asked to load. Its count is the target that
        /// completeHandler waits for.
        /// </summary>
        List<string> _assetNames = new List<string>();
        private int _completeCounter = 0;
        private bool _initStarted = false;
        /// <summary>
        /// The most recent non-null listener passed to init is the one that gets invoked.
        /// </summary>
        UnityEvent _completeListener;
        private CellItemData _lightningData;
        /// <summary>
        /// Created once, taking lightningId at that moment. Later changes to lightningId do not
        /// reach it.
        /// </summary>
        public CellItemData lighningItemData
        {
            get {
                if (_lightningData == null)
                {
                    _lightningData = new CellItemData();
                    _lightningData.id = lightningId;
                }
                return _lightningData;
            }
        }
        private CellItemData _expanderData;
        public CellItemData expanderItemData
        {
            get
            {
                if (_expanderData == null)
                {
                    _expanderData = new CellItemData();
                    _expanderData.id = expanderId;
                }
                return _expanderData;
            }
        }
        private CellData _defaultCellData;
        public CellData defaultCellData
        {
            get {
                if (_defaultCellData == null)
                {
                    // The default cell always sits at (0, 0) and uses defaultCellId.
                    _defaultCellData = new CellData 
                    {
                        id = defaultCellId,
                        x = 0,
                        y = 0
                    };
                }
                return _defaultCellData;
            }
        }

        List<StaticObject> _objects;
        public List<StaticObject> objects
        {
            get
            {
                return _objects;
            }
            // Assigning a list also indexes each object by id, and with duplicate ids the later
            // entry wins. _index is never cleared, so ids from an earlier list stay reachable.
            set
            {
                _objects = value;
                foreach (StaticObject item in _objects)
                {
                    _index[item.id] = item;
                }
            }
        }
        public StaticObject getObject(int id)
        {
            try
            {
                // An unknown id makes the dictionary throw, and that exception is passed on to the
                // caller.
                return _index[id];
            }
            catch (System.Exception e)
            {
                throw e;
            }
           
        }



        public static StaticSingleton instance
        {
            get
            {
                if (_staticData == null)
                {
                    // A missing or empty text is only logged here, and parsing still goes ahead.
                    string dataJson = ResourceUtill.loadText("Data/StaticData");

                    if (string.IsNullOrEmpty(dataJson))
                    {
                        Debug.LogError("====! StaticData Json == null");
                    }
                    _staticData = JsonConvert.DeserializeObject<StaticSingleton>(dataJson);
                    if (_staticData == null)
                    {
                        Debug.LogError("====! StaticData == null");
                        try
                        {
                            _staticData = JsonUtility.FromJson<StaticSingleton>(dataJson);
                        }
                        catch (System.Exception e)
                        {
                            Debug.LogError("====! StaticData error parse dataJson");
                            Debug.LogException(e);
                        }
                    }
                }
                return _staticData;
            }
        }
        /// <summary>
        /// Reads the static levels record, which LoadLevelsAsset replaces.
        /// </summary>
        public int levelsTotal
        {
            get { return _levels.amount; }
        }
        /// <summary>
        /// Returns null whenever the level data cannot be found. Otherwise it wraps the data in a
        /// newly initialised Level.
        /// </summary>
        public Level getLevel(int number)
        {
            LevelData levelData = getLevelData(number);
            if (levelData == null)
                return null;
            Level level = new Level();
            level.init(levelData);
            return level;
        }
        /// <summary>
        /// number is 0-based. If it is at or past the known amount, the levels list is reloaded
        /// once, and null is returned if it is still out of range. For example, with amount 50,
        /// number 49 reads asset "50", while number 50 triggers a reload.
        /// </summary>
        public LevelData getLevelData(int number)
        {
            if (_levels.amount <= number)
            {
                Debug.LogFormat("====! getLevelData  number >= amount: {0} >= {1}, try load levels asset", number, _levels.amount);
                try
                {
                    LoadLevelsAsset();
                }
                catch (System.Exception e)
                {
                    Debug.Log("====! getLevelData load levels asset exception");
                    Debug.LogException(e);
                }
                if (_levels.amount <= number)
                    return null;
            }
            Debug.Log("====! getLevelData: " + (number + 1));

            LevelData result;

            // Each level is its own text asset, named by its 1-based number, inside the
            // "match3/levels" bundle.
            TextAsset levelAsset = ResourceUtill.getResource<TextAsset>($"match3/levels", $"{number + 1}");
            if (levelAsset == null)
            {
                Debug.Log("====! getLevelData textAsset == null");
                return null;
            }
            else if (string.IsNullOrEmpty(levelAsset.text))
            {
                Debug.Log("====! getLevelData textAsset.text == null");
            }

            result = JsonConvert.DeserializeObject<LevelData>(levelAsset.text);
            if (result == null)
            {
                Debug.Log("====! getLevelData result == null, try parse with JsonUtility");

                try
                {
                    result = JsonUtility.FromJson<LevelData>(levelAsset.text);
                }
                catch (System.Exception e)
                {
                    Debug.Log("====! getLevelData error parse json");
                    Debug.LogException(e);
                }
            }

            return result;
        }

        /// <summary>
        /// The listener is stored even on a repeat call. If loading has already finished, setRready
        /// runs again so that the new listener fires. If loading is still in progress, the call
        /// returns, and the stored listener fires when loading completes.
        /// </summary>
        public void init(UnityEvent completeListener, MonoBehaviour helper)
        {
            if(completeListener != null)
            {
                this._completeListener = completeListener;
            }
            if (_initStarted)
            {
                if (_ready)
                    setRready();
                return;

            }
            _initStarted = true;
            // All loads share this one event, so completeHandler sees every completion.
            AssetLoadEvent ev = new AssetLoadEvent();
            ev.AddListener(completeHandler);
            // Static asset names are recorded without a duplicate check. The object and background
            // names below are added and loaded only when they are not already listed, so each of
            // those is requested once.
            foreach (string name in ResourceUtill.STATIC_ASSETS)
            {
                _assetNames.Add(name);
            }

            foreach (string name in ResourceUtill.STATIC_ASSETS)
            {
                helper.StartCoroutine(ResourceUtill.loadAsset(name, ev));
            }

            // objects must already be set, normally by deserialization in instance, because this
            // loop reads _objects.
            foreach (StaticObject obj in _objects)
            {
                if (obj.asset != null)
                {
                    foreach (string assetName in obj.asset)
                    {
                        if (!_assetNames.Contains(assetName))
                        {
                            _assetNames.Add(assetName);
                            helper.StartCoroutine(ResourceUtill.loadAsset(assetName, ev));
                        }
                    }
                }
            }
            foreach (string backgroundName in backgrounds)
            {
                if (!_assetNames.Contains(backgroundName))
                {
                    _assetNames.Add(backgroundName);
                    helper.StartCoroutine(ResourceUtill.loadAsset(backgroundName, ev));
                }
            }
        }
        /// <summary>
        /// Static, so readiness is shared by the whole process. It is set only in setRready.
        /// </summary>
        static bool _ready = false;
        public static bool ready
        {
            get
            {
                return _ready;
            }
        }
        /// <summary>
        /// Marks the data ready, initialises the popup helper resource and enables the game
        /// singleton's static state, then notifies the stored listener. Each call repeats all of
        /// these steps.
        /// </summary>
        void setRready()
        {
            _ready = true;
            GraphicCache.initHelperResource("locales/english/match3/popups", 2);
            Match3GameSingleton.enableStatic();
            if (_completeListener != null)
            {
                _completeListener.Invoke();
            }
        }
        /// <summary>
        /// Counts completions without checking which name finished. For example, with five names
        /// requested, the fifth callback loads the levels list and the tutorial and then marks the
        /// data ready.
        /// </summary>
        void completeHandler(string name, AssetBundle asset)
        {
            _completeCounter++;
            if (_completeCounter == _assetNames.Count)
            {
                LoadLevelsAsset();
                LoadTutorialAsset();
                setRready();
            }
        }
        static Math3Bridge.DataManagers.LevelsData _levels = new Math3Bridge.DataManagers.LevelsData();

        static Assets.Match3.Scripts.Utilities.Tutorial.TutorialMatch3 _tutorial = null;

        /// <summary>
        /// Gives an empty tutorial if none has been loaded yet. LoadTutorialAsset later replaces
        /// it.
        /// </summary>
        public static Assets.Match3.Scripts.Utilities.Tutorial.TutorialMatch3 tutorial
        {
            get
            {
                if (_tutorial == null)
                {
                    _tutorial = new Assets.Match3.Scripts.Utilities.Tutorial.TutorialMatch3();
                }
                return _tutorial;
            }
        }

        /// <summary>
        /// Deletes any existing file and its Unity .meta sidecar before writing _tutorial as JSON
        /// at the fixed path. The static field is read directly, not through the lazy property.
        /// </summary>
        public static void saveTutorial()
        {
            string tutorialAssetPath = TUTORIAL_PATH + "/" + "Match3Tutorial.json";
            string tutorialJson = JsonConvert.SerializeObject(_tutorial);

            if (File.Exists(tutorialAssetPath))
            {
                File.Delete(tutorialAssetPath);
            }
            if (File.Exists(tutorialAssetPath + ".meta"))
            {
                File.Delete(tutorialAssetPath + ".meta");
            }
            StreamWriter writer = File.CreateText(tutorialAssetPath);
            writer.Write(tutorialJson);
            writer.Close();
            Debug.Log("Tutorial has been saved.");
        }
        /// <summary>
        /// Replaces _levels with the "Match3Levels" list from the "match3/levels" bundle. Json.NET
        /// parses it first, and JsonUtility is tried only if the result is null.
        /// </summary>
        public static void LoadLevelsAsset()
        {
            TextAsset levelsAsset = ResourceUtill.getResource<TextAsset>("match3/levels", "Match3Levels");
            if (levelsAsset == null)
            {
                Debug.Log("====! levelsAsset == null ");
            }
            else if(string.IsNullOrEmpty(levelsAsset.text))
            {
                Debug.Log("====! levelsAsset.text == null ");
            }
            _levels = JsonConvert.DeserializeObject<Math3Bridge.DataManagers.LevelsData>(levelsAsset.text);
            if (_levels == null)
            {
                Debug.Log("====! _levels == null, try parse with JsonUtility");
                try
                {
                    _levels = JsonUtility.FromJson<Math3Bridge.DataManagers.LevelsData>(levelsAsset.text);
                }
                catch (System.Exception e)
                {
                    Debug.Log("====! error parse levelsAsset.text");
                    Debug.LogException(e);
                }
            }
        }
        /// <summary>
        /// Replaces the tutorial with the "Match3Tutorial" text from the same bundle, parsed by
        /// Json.NET.
        /// </summary>
        public static void LoadTutorialAsset()
        {
            _tutorial = JsonConvert.DeserializeObject<TutorialMatch3>(ResourceUtill.getResource<TextAsset>("match3/levels", "Match3Tutorial").text);
        }
    }
}
