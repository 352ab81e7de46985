/*
 * Handlers for the top header bar. The shop and coin shop buttons open the same shop window but
 * log different analytics events; the other buttons open their own windows. Start subscribes to
 * the game timer's pre-tick and OnDestroy unsubscribes, and each tick repeats the AR availability
 * check while _isArAvailable is false. The private AR handlers either use the AR data stored on
 * the player or request a new try from the server. They then copy the reward, character and next
 * free-try time into AugmentManager, close the preloader and move from the alley scene to AR.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Entity;
using System;
using UnityEngine;

public class HeaderPanelController : MonoBehaviour
{
    public AlleyController AlleyController;
    public GameObject ArButton;
    private bool _isArAvailable;

    public void ShopClick()
    {
        WindowsStorage.ShowWindow<WindowShopController>(false).Init();
        GlobalsController.Instance.AnalyticService.SendEvent("MM Shop");
    }
    public void CoinsShopClick()
    {
        WindowsStorage.ShowWindow<WindowShopController>(false).Init();
        GlobalsController.Instance.AnalyticService.SendEvent("Coins Shop");
    }
    public void WffClick()
    {
        WindowsStorage.ShowWindow<WindowDortevanController>(false);
    }

    public void ArClick()
    {
        WindowsStorage.ShowWindow<WindowARController>(false).Init();
    }

    public void Match3BuyLivesClick()
    {
        var match3Controller = GlobalsController.Instance.Match3Controller;
        var playerBl = GameManager.Instance.playerBl;
        // The no-lives window opens only with zero or fewer lives and no unlimited-life booster;
        // otherwise the click does nothing.
        if (match3Controller.Match3.Lives <= 0 && !playerBl.BoosterKeeper.HasUnlimitedMatch3LifeBooster) {
            WindowsStorage.ShowWindow<WindowNoLivesMatch3Controller>(false).Init(match3Controller, false);
        }
    }

    void Start()
    {
        // Unsubscribing first keeps at most one subscription of this handler on the timer.
        GameManager.Instance.gameTimer.OnPreTick -= OnTickHandler;
        GameManager.Instance.gameTimer.OnPreTick += OnTickHandler;
        // Called once at once, so the check runs without waiting for the first tick.
        OnTickHandler(GameManager.Instance.gameTimer.currentDateTime);

        CheckArAvailbale();
    }

    private void CheckArAvailbale()
    {
    }

    private void OnTickHandler(DateTime currentTime)
    {
        if (_isArAvailable) return;
        CheckArAvailbale();
    }

    private void BulkCommandForceSuccess(NetManager.BulkCommandNetResponse bulkCommandNetResponse) {
        // With no stored reward a server try is requested. The preloader is then closed by the
        // success or error handler instead of here.
        if (GameManager.Instance.playerBl.AugmentedReality.Reward.IsNullOrEmpty()) {
            GameManager.Instance.AugmentManager.TryAugmentReality(TryAugmentRealitySuccessHandler,
                TryAugmentRealityErrorHandler);
        } else {
            WindowsStorage.Close<WindowPreloaderController>();

            var newAugmentedReality = GameManager.Instance.playerBl.AugmentedReality;
            GameManager.Instance.AugmentManager.Reward = newAugmentedReality.Reward;
            GameManager.Instance.AugmentManager.ArCharacterId = newAugmentedReality.Character;
            var cooldown = GameManager.Instance.staticStorage.StaticData.AgumentReality.Cooldown;
            // The next free try is the last free try plus the static cooldown in seconds; for
            // example, a last try at 12:00:00 with a cooldown of 3600 gives 13:00:00.
            GameManager.Instance.AugmentManager.AugumentFreeTryTime =
                newAugmentedReality.LastFreeTryTime.Value.AddSeconds(cooldown);
            GlobalsController.Instance.sceneChangerController.AlleyToAugment();
        }
    }

    /// <summary>
    /// A failed try only logs and closes the preloader; the scene does not change.
    /// </summary>
    private void TryAugmentRealityErrorHandler(NetManager.TryAugmentRealityNetResponse response) {
        Debug.LogError("TryAugmentRealityErrorHandler");
        WindowsStorage.Close<WindowPreloaderController>();
    }

    private void TryAugmentRealitySuccessHandler(NetManager.TryAugmentRealityNetResponse response) {
        WindowsStorage.Close<WindowPreloaderController>();
        // The response is saved on the player first, so later reads of AugmentedReality see it.
        // Here the server gives the next free-try time directly instead of it being computed.
        SaveAugmentedReality(response.ResponseData);
        GameManager.Instance.AugmentManager.Reward = response.ResponseData.Reward;
        GameManager.Instance.AugmentManager.ArCharacterId = response.ResponseData.Character;
        GameManager.Instance.AugmentManager.AugumentFreeTryTime = response.ResponseData.TimeToFreeTry;
        GlobalsController.Instance.sceneChangerController.AlleyToAugment();
    }

    private void SaveAugmentedReality(JaltaBex.Shared.Dto.Response.AgumentRealityTryResponse newAugmentedRealityResponse) {
        var oldAugmentedReality = GameManager.Instance.playerBl.AugmentedReality;
        oldAugmentedReality.LastFreeTryTime = newAugmentedRealityResponse.LastFreeTryTime;
        oldAugmentedReality.Character = newAugmentedRealityResponse.Character;
        oldAugmentedReality.Reward = newAugmentedRealityResponse.Reward;
    }

    private void OnDestroy() {
        GameManager.Instance.gameTimer.OnPreTick -= OnTickHandler;
    }
}
