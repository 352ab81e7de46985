/*
 * Reward window for a completed alley: Init shows the alley's reward, and the button hides the
 * window and plays the coin collect animation from the rewards view.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using UnityEngine;

public class WindowAlleyRewardController : AnimWindowController
{
    public RewardsController RewardsController;

    private System.Action _onTaked;
    private Alley _alley;

    public void Init(Alley alley, System.Action onTaked = null)
    {
        _alley = alley;
        _onTaked = onTaked;

        RewardsController.Init(_alley.Reward);
    }

    public void OnClickButton()
    {
        gameObject.SetActive(false);

        GlobalsCityController.Instance.CoinAnimResController.PlayCollectAnimation(RewardsController.transform, () =>
            {
                // The reward goes to the player's steward only when the animation finishes; then
                // the window closes and the optional callback runs.
                _alley.TakeReward(GameManager.Instance.playerBl.Steward);
                Close(false);
                if (_onTaked != null)
                {
                    _onTaked();
                }
            },
            true, 1, true);
    }

    public override void Dispose()
    {
        base.Dispose();
        _alley = null;
    }
}
