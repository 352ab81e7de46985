/*
 * Sets up app-wide services once and keeps them across scene loads. Awake publishes Instance,
 * marks the object DontDestroyOnLoad, keeps the screen awake, targets 60 frames per second,
 * applies the logging setting and then runs Init. Init rebuilds the GameManager singleton, wires
 * in this object's net, local, tick and Match3 controllers, and starts Facebook analytics and
 * AppodealController.
 */
using UnityEngine;
using JaltaBex.Client;
using IAnalyticService = JaltaBex.Shared.IAnalyticService;
using JaltaBex.Shared.Bl.Versions;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Facebook.Unity;
using UnityEngine.Purchasing.Security;

public class GlobalsController : MonoBehaviour {

    private static GlobalsController _instance;

    public SceneChagerController sceneChangerController;
    public CamerasController camerasController;
    public NetController netController;
    public LocalController localController;
    public TickController tickController;
    public Match3Controller Match3Controller;
    public GateController gateController;
    public IAnalyticService AnalyticService;
    public IAPTree IapTree;
    public AppodealController AppodealController;

    public static GlobalsController Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake () {
        _instance = this;
        DontDestroyOnLoad(gameObject);

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;    

        if (GeneralSettings.LogsEnabled)
        {
            UnityEngine.Debug.unityLogger.logEnabled = true;
        }
        else
        {
            UnityEngine.Debug.unityLogger.logEnabled = false;
            // With logging off, the filter is also limited to errors.
            UnityEngine.Debug.unityLogger.filterLogType = LogType.Error;
        }

        Init();
    }

    public void Init()
    {
        // The old GameManager is cleared before InitInstance, so calling Init again starts from a
        // cleared GameManager.
        Clear();
        string persistentDataPath = Application.persistentDataPath;
        GameManager.InitInstance();
        // Local data is rooted at the persistent data path, with '/' passed as the separator.
        GameManager.Instance.InitLocal(persistentDataPath, System.IO.Path.AltDirectorySeparatorChar.ToString());
        GameManager.Instance.netManager.netController = netController;
        GameManager.Instance.localManager.localController = localController;
        GameManager.Instance.gameTimer.TickController = tickController;
        GameManager.Instance.Match3Controller = Match3Controller;
        AnalyticService = new FaceBookAnalyticService();
        AnalyticService.Init(null);
        AppodealController.Init();
    }

    public void Clear()
    {
        GameManager.ClearInstance();
    }

    /// <summary>
    /// Sets how many pixels a pointer must move before the current EventSystem treats it as a drag;
    /// an active EventSystem is required.
    /// </summary>
    public static void SetDragThreshold(int value = 5)
    {
        EventSystem.current.pixelDragThreshold = value;
    }



}
