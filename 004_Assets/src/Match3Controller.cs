/*
 * Links the match-3 game module to the player's Match3 state. Init runs once per process: it hands
 * this object to Match3GameSingleton as its bridges, and the game object later arrives through
 * onReady, which registers the level handlers and starts the level. OpenStartMatch3Window chooses
 * between the all-completed, no-lives and start windows, and clears the selected and ad bonus
 * lists. StartLevel then pushes those packs into the game as items. Level events open the win,
 * lose, mix or exit windows. Wins, lost lives and bought moves are written back to Match3 and the
 * player's Steward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

using Assets.Match3.Scripts;
using Assets.Match3.Scripts.Utilities;
using Math3Bridge.DataManagers;
using Math3Bridge;
using Math3Bridge.Utilities.Helper;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData;
using JaltaBex.Shared.StaticData.Types;
using UnityEngine.SceneManagement;
using Match3 = JaltaBex.Shared.Bl.Match3;
using ObjectPack = JaltaBex.Shared.Dto.Entity.ObjectPack;
using Player = JaltaBex.Shared.Bl.Player;
using PricePack = JaltaBex.Shared.Dto.Entity.PricePack;

public class Match3Controller : MonoBehaviour, IItemsBridge, ILocaleBridge {
    private Player _player;
    /// <summary>
    /// The flag is static, so only the first instance to call Init sets _player and Match3; every
    /// later Init returns early.
    /// </summary>
    private static bool _isInit;

    public IMatch3Game Game {
        get; private set;
    }
    public Match3 Match3 {
        get; private set;
    }
   
    public void Init() {
        if (_isInit) {
            return;
        }
        _isInit = true;

        Match3GameSingleton.init(CompleteHandler, this, this, this);

        _player = GameManager.Instance.playerBl;
        Match3 = _player.Match3;
    }

    public void CompleteHandler() {
        // When the singleton finishes starting, this only installs the ready callback; the game
        // instance arrives later in onReadyHandler.
        Match3GameSingleton.onReady = onReadyHandler;
    }

    void onReadyHandler(IMatch3Game game) {
        Game = game;
        // The handlers are passed by position: complete, steps over, time out, mix, settings,
        // start.
        game.addListeners(OnCompleteHandler, OnStepOverHandler, OnTimeOutHander, OnMixHandler, OnSettingsHandler, OnStartHandler);
        InitLevel();
        StartLevel();
    }
    public ObjectPack RewardObjectPack { get { return Match3.RewardObjectPack; } }
    public PricePack LivesPackPrice { get { return Match3.LivesPackPrice; } }

    public System.DateTime? TimeToFullLives {
        get {
            return Match3.TimeToFullLives;
        }
    }

    public void OpenStartMatch3Window(bool inMatch3Scene) {
        // The checks run in order, so a player who has finished every level gets that window even
        // with no lives left.
        if (Match3.IsAllLevelsComplete) {
            WindowsStorage.ShowWindow<WindowMatch3AllLevelsCompletedController>(false).
                Init(this, inMatch3Scene);
            return;
        }

        if (Match3.Lives <= 0 && !_player.BoosterKeeper.HasUnlimitedMatch3LifeBooster) {
            WindowsStorage.ShowWindow<WindowNoLivesMatch3Controller>(false).
                Init(this, inMatch3Scene);
            return;
        }

        var view = WindowsStorage.ShowWindow<WindowStartMatch3Controller>(false);
        var levelData = Match3GameSingleton.getLevelData(Match3.GameLevel);
        // Both bonus lists are cleared so that boosters from an earlier attempt are not carried
        // into this level.
        SelectedBonusPacks.Clear();
        AdViewBonusPacks.Clear();
        view.Init(this, levelData, Match3.BonusPacks, inMatch3Scene);
    }

    public void WasteLive() {
        GlobalsController.Instance.AnalyticService.SendEvent("Level Failed №" , Match3.Level.ToString());
        Match3.WasteLive();
    }

    public void SetFullLives() {
        Match3.SetFullLives(GameManager.Instance.playerBl.Steward);
    }

    public MovePackPrice MovePackPrice() {
        return Match3.MovesPackPrice;
    }

    public void BuyMoreMoves() {
        // The price is turned into a DTO for the affordability check. When it is too much, the
        // no-money window shows the first resource of that price.
        var price = Match3.MovesPackPrice.Price.ToDto();
        if (_player.Steward.EnoughtTo(price)) {
            // Bonus items tied to this price are added to the running game before BuyMoves charges
            // the Steward.
            if (Match3.MovesPackPrice.Reward != null) {
                AddBonusesToGame(Match3.MovesPackPrice.Reward.Packs);
            }
            Match3.BuyMoves(_player.Steward);

            // Если на уровне есть таймер, то количество ходов увеличивается по времени, иначе увеличивается по кол-ву ходов
            if (Match3GameSingleton.getLevelData(Match3.GameLevel).time > 0) {
                Game.addTime(Match3.MovesPack.TimeCount);
            } else {
                Game.addSteps(Match3.MovesPack.MoveCount);
            }
            GlobalsController.Instance.AnalyticService.SendEvent("Level Turns №", Match3.Level + " Level count:" + Match3.MovesPackPriceCounter);
        }
        else
        {
            WindowsStorage.ShowWindow<WindowNoMoneyController>(false).Init(price.Resources.First());
        }
    }
    
    public int GameLevel {
        get {
            // Converts the zero-based Match3.GameLevel to one-based: a GameLevel of 0 gives 1.
            return Match3.GameLevel + 1;
        }
    }

    public SystemLanguage language {
        get; set;
    }

    public void InitLevel() {
        int totalMoves = 0;

        // The Moves entry of the reward pack sets the move count. If several entries match, the
        // last one wins; with none the level starts with 0.
        foreach (var item in RewardObjectPack.Resources) {
            if (item.ObjectId == StaticObjects.Moves.ToString()) {
                totalMoves = (int)item.Amount;
            }
        }
        var backgroundM3Id = _player.ParkManager.Current.CurrentAlley.BackgroundM3Id;
        Game.startLevel(Match3.GameLevel, totalMoves, backgroundM3Id);
    }

    private void AddBonusesToGame(JaltaBex.Shared.StaticData.AmountObject[] bonusPacks) {
        if (bonusPacks == null) {
            return;
        }
        foreach (var bonusPack in bonusPacks) {
            // Each pack repeats Amount times, and each object inside it adds bonus.Amount items.
            // For example, a pack with Amount 2 holding one object with Amount 3 adds 6 items.
            for (int i = 0; i < bonusPack.Amount; i++) {
                var packObjects = GameManager.Instance.staticStorage.Get<Pack>(bonusPack.ObjectId).Objects;
                foreach (var bonus in packObjects) {
                    var itemData = new GameItemData();
                    // ObjectId must match the name of a StaticSubtypes member, or Enum.Parse
                    // throws.
                    itemData.id = (int)Enum.Parse(typeof(StaticSubtypes), bonus.ObjectId);
                    for (int j = 0; j < (int)bonus.Amount; j++) {
                        Game.addItem(itemData);
                    }
                }
            }
        }
    }

    public List<JaltaBex.Shared.Dto.Entity.AmountObject> SelectedBonusPacks = new List<JaltaBex.Shared.Dto.Entity.AmountObject>();

    public List<JaltaBex.Shared.StaticData.AmountObject> AdViewBonusPacks = new List<JaltaBex.Shared.StaticData.AmountObject>();

    public void AddBonusPackByAdView() {
        AdViewBonusPacks.Clear();
        var adBonusRewardTable = GameManager.Instance.AdManager.AdBonusRewardTable().ToArray();
        // The index is picked from each row's Weight, cut to an int, so AdViewBonusPacks ends up
        // with exactly one entry.
        var random = RandomExtension.GetRandomOneOfLineByWeight(RandomExtension.Rng, adBonusRewardTable.Select(x => (int) x.Weight).ToArray());
        AdViewBonusPacks.Add(adBonusRewardTable[random]);
    }

    public void StartLevel() {
        // Selected packs go in first, then the pack won by watching an ad.
        AddBonusesToGame();
        AddBonusesToGame(AdViewBonusPacks.ToArray());
    }

    public void AddBonusesToGame() {
        // Unlike the array overload, each selected pack is applied once, whatever its Amount.
        foreach (JaltaBex.Shared.Dto.Entity.AmountObject bonusPack in SelectedBonusPacks) {
            var packObjects = GameManager.Instance.staticStorage.Get<Pack>(bonusPack.ObjectId).Objects;
            foreach (var bonus in packObjects) {
                var itemData = new GameItemData();
                itemData.id = (int)Enum.Parse(typeof(StaticSubtypes), bonus.ObjectId);
                for (int i = 0; i < (int)bonus.Amount; i++) {
                    Game.addItem(itemData);
                }
            }
        }
    }

    void OnStartHandler(LevelData data) {
        // For packs "a" and "b" on level 5, the event parameter reads "a,b Level:5".
        var packIdList = SelectedBonusPacks.Select(x => x.ObjectId).ToArray();
        Match3.StartGame(packIdList);
        var eventParam = string.Join(",", packIdList) + " Level:" + Match3.Level.ToString();
        GlobalsController.Instance.AnalyticService.SendEvent("Level Booster", eventParam);
    }

    public void WinHack()
    {
        // Runs the win flow directly with null level data.
        OnCompleteHandler(null);
    }

    void OnCompleteHandler(LevelData data) {
        var view = WindowsStorage.ShowWindow<WindowWinMatch3Controller>(false);
        // For example, 25 dropped coins with a Moves amount of 20 leaves 5, which Gold() then
        // converts into the win reward.
        var coins = Game.coins;
        foreach (var item in RewardObjectPack.Resources) {
            if (item.ObjectId == StaticObjects.Moves.ToString()) {
                //В данном случае из количества дропнутых монет вычитаем количество использованных ходов
                coins -= (int)item.Amount;
            }
        }
        var winCoins = coins.Gold();
        view.Init(this, winCoins);
        
        // An exception from the tutorial analytics is caught, so Match3.Win below still runs.
        try {
            if (Match3.GameLevel == 10) {
                GlobalsController.Instance.AnalyticService.LogTutorialsCompletedEvent();
            }
        } catch {
        }

        Match3.Win(_player.Steward, winCoins);
        GlobalsController.Instance.AnalyticService.LogAchievedLevelEvent(Match3.GameLevel + "");
    }

    void OnStepOverHandler(LevelData data) {
        var view = WindowsStorage.ShowWindow<WindowLoseMatch3Controller>(false);
        view.Init(this, data, false);
    }

    void OnTimeOutHander(LevelData data) {
        var view = WindowsStorage.ShowWindow<WindowLoseMatch3Controller>(false);
        view.Init(this, data, true);
    }

    void OnMixHandler(LevelData data) {
        var view = WindowsStorage.ShowWindow<WindowMixMatch3Controller>(false);
        view.Init();
    }

    void OnSettingsHandler(LevelData data) {
        // During a game the player is asked to confirm leaving; outside a game the screen closes
        // at once.
        if (Match3.InGame) {
            var view = WindowsStorage.ShowWindow<WindowExitMatch3Controller>(false);
            view.Init(this);
        }
        else {
            CloseMatch3();
        }
    }

    public int getItemsAmount(GameItemData item) {
        // Whatever item is asked about, this returns the amount of the pack_shovel bonus pack, or
        // 0 when the player has none.
        foreach (var bonus in Match3.BonusPacks) {
            if (bonus.ObjectId == "pack_shovel") {
                return (int)bonus.Amount;
            }
        }
        return 0;
    }

    /// <summary>
    /// Uses a shovel and returns true when a pack_shovel entry exists, whatever its amount.
    /// </summary>
    public bool useItem(GameItemData item) {
        foreach (var bonus in Match3.BonusPacks) {
            if (bonus.ObjectId == "pack_shovel") {
                Match3.UseShovel();
                GlobalsController.Instance.AnalyticService.SendEvent("M3UseShovel");
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Opens the shop info for the shovel pack and passes on the game's completion and cancel
    /// callbacks.
    /// </summary>
    public void addItem(GameItemData item, Match3Handler onComplete, Match3Handler onCancel) {
        var view = WindowsStorage.ShowWindow<WindowShopItemInfoController>(false);
        var shop = GameManager.Instance.playerBl.Shop;
        var pack = shop.GetMatch3PackById("pack_shovel");
        view.Init(pack, shop, onComplete, onCancel);
    }

    public void CloseMatch3() {
        // Leaving while a game is running costs a life.
        if (Match3.InGame) {
            WasteLive();
        }
        GraphicCache.clear();
        // Game must already be set by onReadyHandler, since its exit method is handed to the scene
        // change.
        GlobalsController.Instance.sceneChangerController.Match3ToAlley(Game.exit);
    }

    private void OnDestroy() {
    }

    public string getLocale(string refference) {
        return LocaleManager.InstanceGetString(refference);
    }

    public void addLanguageListener(UnityAction languageListener) {
        
    }

    public void removeLanguageListener(UnityAction languageListener) {
        
    }
}
