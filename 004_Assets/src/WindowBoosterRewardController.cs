/*
 * Window for a booster's reward: Init fills a localized description keyed by the booster id and
 * shows the reward. The claim button passes the reward id and the player's steward to the booster
 * keeper's claim, then closes.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using TMPro;

public class WindowBoosterRewardController : AnimWindowController
{
    public RewardsController RewardsController;
    public TextMeshProUGUI DescText;
    private RewardBooster _rewardBooster;

    public void Init(RewardBooster rewardBooster)
    {
        _rewardBooster = rewardBooster;
        DescText.text = LocaleManager.InstanceGetString("char_window_drop_" + rewardBooster.BoosterId + ".desc");
        RewardsController.Init(_rewardBooster.Reward);
    }

    public void ClaimClick()
    {
        GameManager.Instance.playerBl.BoosterKeeper.ClaimReward(_rewardBooster.Id,
            GameManager.Instance.playerBl.Steward);
        Close(false);
    }

    public override void Dispose()
    {
        base.Dispose();
        _rewardBooster = null;
    }
}
