using System;
using Assets.Match3.Scripts.Managers;
using Assets.Match3.Scripts.StaticData;
using Math3Bridge.DataManagers;
using Math3Bridge.Utilities.Helper;
using UnityEngine;
using UnityEngine.Events;

namespace Math3Bridge
{
    /// <summary>
    /// What the game around the board does with a match-3 level.
    /// </summary>
    public interface IMatch3Game
    {
        int coins { get; }

        void addListeners(Action<LevelData> onComplete, Action<LevelData> onStepOver, Action<LevelData> onTimeOut,
            Action<LevelData> onMix, Action<LevelData> onSettings, Action<LevelData> onStart);

        void startLevel(int level, int coins, int backgroundId);

        void addItem(GameItemData item);

        void addSteps(int steps);

        void addTime(int seconds);

        void exit();

        void openSettings();
    }

    /// <summary>
    /// The match-3 game over one level at a time: it starts the level and hands its events to the
    /// listeners.
    /// </summary>
    public class Match3Game : IMatch3Game
    {
        private Action<LevelData> _onComplete;
        private Action<LevelData> _onStepOver;
        private Action<LevelData> _onTimeOut;
        private Action<LevelData> _onMix;
        private Action<LevelData> _onSettings;
        private Action<LevelData> _onStart;

        public Level level { get; private set; }

        public int coins => level.coins;

        public void addListeners(Action<LevelData> onComplete, Action<LevelData> onStepOver, Action<LevelData> onTimeOut,
            Action<LevelData> onMix, Action<LevelData> onSettings, Action<LevelData> onStart)
        {
            _onComplete = onComplete;
            _onStepOver = onStepOver;
            _onTimeOut = onTimeOut;
            _onMix = onMix;
            _onSettings = onSettings;
            _onStart = onStart;
        }

        private UnityEvent Event(Action action)
        {
            var unityEvent = new UnityEvent();
            unityEvent.AddListener(() => action());
            return unityEvent;
        }

        /// <summary>
        /// Level numbers start at 0; a board with no possible match is mixed before it is
        /// reported.
        /// </summary>
        public void startLevel(int number, int coins, int backgroundId)
        {
            level?.dispose();
            level = StaticSingleton.instance.getLevel(number);
            level.start(coins,
                Event(() => _onComplete?.Invoke(level.data)),
                Event(() => _onTimeOut?.Invoke(level.data)),
                Event(() => _onStepOver?.Invoke(level.data)),
                Event(() =>
                {
                    level.mix();
                    _onMix?.Invoke(level.data);
                }),
                Event(() => _onStart?.Invoke(level.data)),
                backgroundId);
        }

        public void addItem(GameItemData item)
        {
            level.addToField(item);
        }

        public void addSteps(int steps)
        {
            level.stepsLeft += steps;
        }

        public void addTime(int seconds)
        {
            level.timeLeft += seconds * 1000;
        }

        public void exit()
        {
            level?.dispose();
            level = null;
        }

        public void openSettings()
        {
            _onSettings?.Invoke(level?.data);
        }
    }

    /// <summary>
    /// Joins the match-3 game to the game around it: the static data loads once, and each time a
    /// board scene is ready as well, a new game goes to onReady.
    /// </summary>
    public static class Match3GameSingleton
    {
        private static Action _complete;
        private static Action<IMatch3Game> _onReady;
        private static bool _staticReady;
        private static bool _catalogueReady;

        public static IItemsBridge itemsController { get; private set; }

        public static ILocaleBridge localeController { get; private set; }

        public static IMatch3Game game { get; private set; }

        public static void init(Action complete, MonoBehaviour helper, IItemsBridge items, ILocaleBridge locale)
        {
            _complete = complete;
            itemsController = items;
            localeController = locale;
            var completeEvent = new UnityEvent();
            completeEvent.AddListener(Completed);
            StaticSingleton.instance.init(completeEvent, helper);
        }

        private static void Completed()
        {
            var complete = _complete;
            _complete = null;
            complete?.Invoke();
        }

        public static Action<IMatch3Game> onReady
        {
            set
            {
                _onReady = value;
                TryReady();
            }
        }

        /// <summary>
        /// The static data is in; a board scene that took over the load's listener still lets the
        /// game know.
        /// </summary>
        public static void enableStatic()
        {
            _staticReady = true;
            Completed();
            TryReady();
        }

        public static void enableCatalogue()
        {
            _catalogueReady = true;
            TryReady();
        }

        /// <summary>
        /// The board scene is gone; the static data stays loaded.
        /// </summary>
        public static void disableCatalogue()
        {
            _catalogueReady = false;
            game = null;
        }

        private static void TryReady()
        {
            if (_staticReady && _catalogueReady && _onReady != null && game == null)
            {
                game = new Match3Game();
                _onReady(game);
            }
        }

        public static LevelData getLevelData(int number)
        {
            return StaticSingleton.instance.getLevelData(number);
        }
    }
}
