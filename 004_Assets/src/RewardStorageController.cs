using JaltaBex.Shared.Bl;
using UnityEngine;

/// <summary>
/// Shows rewards produced by boosters.
/// </summary>
public class RewardStorageController : MonoBehaviour
{
    public GameObject reward1Prefab;
    public Transform container;
    private void Awake() {
    }

    private void UpdateRewards() {
    }

    public void AddReward(RewardBooster reward) {
    }


    public void AddRewardFromBooster(BoosterController booster) {
        
    }

    /// CALLBACKS


    private void OnEnable() {
        // Rewards are refreshed each time the object is enabled, so a re-shown screen reflects the
        // current state.
        UpdateRewards();
    }

    private void OnDisable() {
    }
}
