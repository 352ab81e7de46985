using System.Collections.Generic;
using System.Linq;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using UnityEngine;

/// <summary>
/// Shows rewards produced by boosters.
/// </summary>
public class RewardStorageController : MonoBehaviour
{
    public GameObject reward1Prefab;
    public Transform container;
    private readonly List<RewardController> _rewards = new List<RewardController>();
    private BoosterKeeper _boosterKeeper;

    private void Awake() {
        _boosterKeeper = GameManager.Instance.playerBl.BoosterKeeper;
    }

    private void UpdateRewards() {
        foreach (var reward in _boosterKeeper.Rewards) {
            AddReward(reward);
        }
    }

    /// <summary>
    /// A box for the reward, unless it has one; the box goes once the reward is claimed.
    /// </summary>
    public void AddReward(RewardBooster reward) {
        _rewards.RemoveAll(x => x == null);
        if (_rewards.Any(x => x.manager == reward)) {
            return;
        }

        var rewardController = Instantiate(reward1Prefab, container, false).GetComponent<RewardController>();
        rewardController.viewTransform = rewardController.transform;
        rewardController.Init(this, reward, Vector2.zero);
        _rewards.Add(rewardController);
    }

    /// <summary>
    /// The reward that the booster's end left under the booster's id.
    /// </summary>
    public void AddRewardFromBooster(BoosterController booster) {
        var reward = _boosterKeeper.Rewards.FirstOrDefault(x => x.Id == booster.manager.Id);
        if (reward != null) {
            AddReward(reward);
        }
    }

    /// CALLBACKS


    private void OnEnable() {
        // Rewards are refreshed each time the object is enabled, so a re-shown screen reflects the
        // current state.
        UpdateRewards();
    }

    private void OnDisable() {
        // The boxes are built again on the next enable.
        foreach (var reward in _rewards.Where(x => x != null)) {
            Destroy(reward.gameObject);
        }
        _rewards.Clear();
    }
}
