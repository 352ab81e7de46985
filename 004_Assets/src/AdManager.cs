/*
 * Wraps rewarded ad views for two reward kinds, gold and a match-3 life, and reads amounts and
 * cooldowns from static ad data. GetAdView stores the caller's callbacks in fields and asks
 * NetManager for the view. The private success handlers record the server's event time in the
 * player's ad history, grant the reward, then call the stored callback. The IsAllowTo checks
 * compare that recorded time plus a cooldown in hours against the game timer's clock.
 */
using System;
using System.Linq;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData;
using UnityEngine;
using Action = System.Action;
using Player = JaltaBex.Shared.Bl.Player;

public class AdManager {
    private readonly NetManager _netManager;
    private readonly Ad _adStatic;
    private readonly Player _player;

    /// <summary>
    /// Only the latest callbacks of each kind are kept, so a second GetAdView of that kind before
    /// the reply replaces the first caller's callback.
    /// </summary>
    private Action _goldSuccesHandler;
    private Action _liveSuccesHandler;
    private Action _errorHandler;

    public AdManager(IStaticStorage staticStorage, NetManager netManager) {
        _adStatic = staticStorage.StaticData.Ad;
        _netManager = netManager;
        _player = GameManager.Instance.playerBl;
    }

    /// <summary>
    /// The gold amount comes from the first resource entry of the gold reward only; with no entries
    /// the reward is 0.
    /// </summary>
    public float GetCoinValueReward() {
        var amountObject = _adStatic.GoldReward.Resources.FirstOrDefault();

        if (amountObject != null) {
            return amountObject.Amount;
        }

        return 0;
    }

    public DropItem[] AdBonusRewardTable() {
        return _adStatic.AdBonusRewardTable;
    }

    public int Match3MinBonusLevel() {
        return _adStatic.Match3MinBonusLevel;
    }

    /// <summary>
    /// Reward types other than Gold and Match3Live send nothing, though the error callback is still
    /// stored.
    /// </summary>
    public void GetAdView(AdRewardType rewardType, Action successHandler = null, Action errorHandler = null) {
        _errorHandler = errorHandler;

        if (rewardType == AdRewardType.Gold) {
            _goldSuccesHandler = successHandler;
            _netManager.GetAdView(rewardType, SuccessGoldHandler, ErrorHandler);
        } else if (rewardType == AdRewardType.Match3Live) {
            _liveSuccesHandler = successHandler;
            _netManager.GetAdView(rewardType, SuccessLiveHandler, ErrorHandler);
        }
    }

    public bool IsAllowToGold() {
        var res = false;
        var viewTime = _player.AdViewHistory.GoldLastSeenTime;

        if (viewTime == null) {
            return true;
        }

        // Example: a last view at 10:00 with a 4-hour cooldown allows a new view from 14:00 game
        // time on; a player with no recorded view (null) is allowed at once.
        if (viewTime.Value.AddHours(_adStatic.GoldCooldown) <= GameManager.Instance.gameTimer.currentDateTime) {
            return true;
        }

        return res;
    }

    public bool IsAllowToLive() {
        var res = false;
        var viewTime = _player.AdViewHistory.Match3LiveLastSeenTime;

        if (viewTime == null) {
            return true;
        }

        if (viewTime.Value.AddHours(_adStatic.Match3LiveCooldown) <= GameManager.Instance.gameTimer.currentDateTime) {
            return true;
        }

        return res;
    }

    private void ErrorHandler(NetManager.GetAdViewNetResponse obj) {
        Debug.Log($"GetAdView ErrorHandler OperationState:{obj.OperationState}");

        if (_errorHandler != null) {
            _errorHandler();
        }
    }

    private void SuccessGoldHandler(NetManager.GetAdViewNetResponse obj) {
        // The server's event time, not the local clock, starts the next cooldown.
        _player.AdViewHistory.GoldLastSeenTime = obj.ResponseData.EventTime;
        GameManager.Instance.playerBl.Wallet.Add(GetCoinValueReward().Gold());

        if (_goldSuccesHandler != null) {
            _goldSuccesHandler();
        }
    }

    private void SuccessLiveHandler(NetManager.GetAdViewNetResponse obj) {
        _player.AdViewHistory.Match3LiveLastSeenTime = obj.ResponseData.EventTime;
        GameManager.Instance.Match3Controller.Match3.TakeLife();

        if (_liveSuccesHandler != null) {
            _liveSuccesHandler();
        }
    }
}
