using System;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData;
using Player = JaltaBex.Shared.Bl.Player;

namespace JaltaBex.Client
{
    /// <summary>
    /// Holds the client's managers. GlobalsController creates it and its local part; the sign-in
    /// then brings the static data, the server time and the player.
    /// </summary>
    public class GameManager
    {
        public static GameManager Instance { get; private set; }

        public bool inited;
        public GameTimer gameTimer;
        public LocalManager localManager;
        public NetManager netManager;
        public LocaleManager localeManager;
        public CommandManager commandManager;
        public SynchServerManager synchServerManager;
        public RatingManager ratingManager;
        public AugmentManager AugmentManager;
        public StaticStorage staticStorage;
        public Player playerBl;
        public AdManager AdManager;
        public ParkLocationViewer parkLocationViewer;

        public Match3Controller Match3Controller { get; set; }

        public static void InitInstance()
        {
            Instance = new GameManager();
        }

        public static void ClearInstance()
        {
            Instance?.commandManager?.Dispose();
            Instance = null;
        }

        /// <summary>
        /// The managers that work before sign-in; local files live under rootPath.
        /// </summary>
        public void InitLocal(string rootPath, string separator)
        {
            gameTimer = new GameTimer();
            localManager = LocalManager.instance;
            localManager.Init(rootPath, separator);
            netManager = NetManager.instance;
            localeManager = LocaleManager.instance;
            commandManager = new CommandManager(netManager, localManager.localCommandManager);
            synchServerManager = new SynchServerManager(this, netManager, localManager);
            ratingManager = new RatingManager(netManager);
            AugmentManager = new AugmentManager(netManager);
        }

        public void InitTimer(DateTime serverTime, float speed)
        {
            gameTimer.Init(serverTime, speed);
        }

        public void SetStaticData(StaticStorage storage)
        {
            staticStorage = storage;
        }

        /// <summary>
        /// The rules' player over the profile, registering its commands through the command
        /// manager, brought up to the game time and kept there by the timer's ticks.
        /// </summary>
        public void InitDynamicData(Profile profile)
        {
            playerBl = new Player(gameTimer.timeKeeper, staticStorage, profile.Player, commandManager.commandRegistrator);
            playerBl.Actualize();
            AugmentManager.AugumentFreeTryTime = profile.AugumentFreeTryTime;
            AdManager = new AdManager(staticStorage, netManager);
            parkLocationViewer = new ParkLocationViewer(playerBl);
            gameTimer.OnPreTick -= OnPreTickHandler;
            gameTimer.OnPreTick += OnPreTickHandler;
            inited = true;
        }

        private void OnPreTickHandler(DateTime currentTime)
        {
            playerBl.Heartbeat();
        }
    }
}
