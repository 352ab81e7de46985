/*
 * Window for the AR feature that asks the augment manager for its state on Init. If the answer
 * already holds a reward, it stores the reward and character and goes straight to the AR scene.
 * Otherwise it shows the AR panel with either a free button or a countdown to the next free try,
 * driven by the game timer's pre-tick event. Each GoTo button first forces a bulk command, and
 * only its success callback starts the try request, whose success stores the result and switches
 * scenes.
 */
using System;
using JaltaBex.Client;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.Dto.Response;
using TMPro;
using UnityEngine;

public class WindowARController : AnimWindowController
{
    public PriceAmountObjectController PriceFree;

    public GameObject ArPanel;
    public GameObject FreeButton;
    public GameObject TimerPanel;

    public TextMeshProUGUI Timertext;

    private PricePack _pricePack;
    private AugmentManager _augmentManager;
    private DateTime? _timeToFreeTry;

    public void Init()
    {
        _augmentManager = GameManager.Instance.AugmentManager;
        _augmentManager.GetAugmentReality(AugmentRealitySuccessHandler, AugmentRealityErrorHandler);
    }

    private void AugmentRealitySuccessHandler(NetManager.GetAugmentRealityNetResponse response)
    {
        //вернулась награда
        if (response.ResponseData.Reward != null)
        {
            GameManager.Instance.AugmentManager.Reward = response.ResponseData.Reward;
            GameManager.Instance.AugmentManager.ArCharacterId = response.ResponseData.Character;
            GoToArScene();
        }
        else
        {
            // The next free time is stored on the manager as well as used here; a null value shows
            // the free button at once.
            _augmentManager.AugumentFreeTryTime = response.ResponseData.TimeToFreeTry;

            Debug.Log("TimeToFreeTry=" + response.ResponseData.TimeToFreeTry);
            Debug.Log("currentDateTime=" + GameManager.Instance.gameTimer.currentDateTime);

            ArPanel.SetActive(true);

            if (!response.ResponseData.TimeToFreeTry.HasValue)
            {
                FreeButton.SetActive(true);
                PriceFree.gameObject.SetActive(false);
                TimerPanel.SetActive(false);
            }
            else
            {
                _timeToFreeTry = response.ResponseData.TimeToFreeTry;

                // Removing the handler before adding it keeps one subscription, and the direct
                // call fills the timer text before the first tick.
                GameManager.Instance.gameTimer.OnPreTick -= OnTickHandler;
                GameManager.Instance.gameTimer.OnPreTick += OnTickHandler;

                OnTickHandler(GameManager.Instance.gameTimer.currentDateTime);

                // These run after that first call, so they decide the visible panels until the
                // next tick runs the handler again.
                PriceFree.gameObject.SetActive(true);
                FreeButton.SetActive(false);
                TimerPanel.SetActive(true);
            }
        }
    }

    private void AugmentRealityErrorHandler(NetManager.GetAugmentRealityNetResponse response)
    {
        Debug.LogError("AugmentRealityErrorHandler");
        WindowsStorage.OpenWindowErrorInternetUnavailable();
        Close(false);
    }

    /// <summary>
    /// While the free-try time is still ahead, this shows the time left as minutes and seconds,
    /// e.g. 90 seconds as 01:30. Once that time passes, it swaps to the free button and re-applies
    /// that state on every later tick.
    /// </summary>
    private void OnTickHandler(DateTime currentTime)
    {
        if (_timeToFreeTry.HasValue && _timeToFreeTry >= currentTime)
        {
            var timeSpan = _timeToFreeTry.Value - currentTime;
            Timertext.text = new DateTime(timeSpan.Ticks).ToString("mm\\:ss");
        }
        else
        {
            FreeButton.SetActive(true);
            PriceFree.gameObject.SetActive(false);
            TimerPanel.SetActive(false);
        }
    }

    private void TryAugmentRealityErrorHandler(NetManager.TryAugmentRealityNetResponse response)
    {
        Debug.LogError("TryAugmentRealityErrorHandler");
        Close(false);
    }

    private void TryAugmentRealitySuccessHandler(NetManager.TryAugmentRealityNetResponse response)
    {
        // The pack is spent only when one is set; GoToAr clears it, so a try started there spends
        // nothing.
        if (_pricePack != null)
        {
            GameManager.Instance.playerBl.Steward.Spend(_pricePack);
        }

        GameManager.Instance.AugmentManager.Reward = response.ResponseData.Reward;
        GameManager.Instance.AugmentManager.ArCharacterId = response.ResponseData.Character;

        _augmentManager.AugumentFreeTryTime = response.ResponseData.TimeToFreeTry;
        GoToArScene();
    }

    private void GoToArScene()
    {
        GlobalsController.Instance.sceneChangerController.AlleyToAugment();
    }

    public void GoToArGold()
    {
        GameManager.Instance.commandManager.BulkCommandForce(BulkCommandForceSuccess);
    }

    public void GoToArCrystal()
    {
        GameManager.Instance.commandManager.BulkCommandForce(BulkCommandForceSuccess);
    }

    public void GoToArExtraTryPrice()
    {
        GameManager.Instance.commandManager.BulkCommandForce(BulkCommandForceSuccess);
    }

    public void GoToAr()
    {
        _pricePack = null;

        GameManager.Instance.commandManager.BulkCommandForce(BulkCommandForceSuccess);
    }

    /// <summary>
    /// The try request starts only from this success callback, after the forced bulk command has
    /// answered.
    /// </summary>
    private void BulkCommandForceSuccess(NetManager.BulkCommandNetResponse bulkCommandNetResponse)
    {
        _augmentManager.TryAugmentReality(TryAugmentRealitySuccessHandler, TryAugmentRealityErrorHandler);
    }

    public override void Dispose()
    {
        base.Dispose();

        // Drops the pre-tick handler so the timer stops updating this window after it is disposed.
        GameManager.Instance.gameTimer.OnPreTick -= OnTickHandler;
    }
}
