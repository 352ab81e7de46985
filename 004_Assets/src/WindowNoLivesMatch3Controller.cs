/*
 * Init shows how long until the lives are full: the gap between that moment and the game clock. It
 * also shows the ad button when the ad manager allows it. RefillClick either opens the no-money
 * window and keeps this one open, or fills the lives and closes. When this window is destroyed in
 * the board scene with no lives left, the board closes as well.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Entity;
using TMPro;
using UnityEngine;

/// <summary>
/// No lives left: the time until they are full again, or all of them for their price.
/// </summary>
public class WindowNoLivesMatch3Controller : AnimWindowController
{
    [SerializeField] private TextMeshProUGUI _timeText;
    [SerializeField] private GameObject _adButton;

    private Match3Controller _match3Controller;
    private bool _inMatch3Scene;

    public void Init(Match3Controller controller, bool inMatch3Scene)
    {
        _match3Controller = controller;
        _inMatch3Scene = inMatch3Scene;
        var timeToFullLives = controller.TimeToFullLives;
        _timeText.text = timeToFullLives.HasValue
            ? (timeToFullLives.Value - GameManager.Instance.gameTimer.currentDateTime).ToString(@"hh\:mm\:ss")
            : "";
        _adButton.SetActive(GameManager.Instance.AdManager.IsAllowToLive());
    }

    /// <summary>
    /// A video that, watched, gives a life.
    /// </summary>
    public void ShowAdClick()
    {
        GlobalsController.Instance.AppodealController.ShowRewardedVideo(AdRewardType.Match3Live);
    }

    public void RefillClick()
    {
        var price = _match3Controller.LivesPackPrice;
        if (!GameManager.Instance.playerBl.Steward.EnoughtTo(price))
        {
            // Only the first resource of the price is shown as the lack.
            WindowsStorage.ShowWindow<WindowNoMoneyController>(false).Init(price.Resources[0]);
            return;
        }
        _match3Controller.SetFullLives();
        Close(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // After a refill the lives are above zero, so the board stays open.
        if (_inMatch3Scene && _match3Controller.Match3.Lives <= 0)
            _match3Controller.CloseMatch3();
        _match3Controller = null;
    }
}
