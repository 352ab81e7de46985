using System;
using System.Linq;
using JaltaBex.Client;
using JaltaBex.Shared.Bl.Extensions;
using UnityEngine;

/// <summary>
/// The root of the augmented reality scene: it tells when the player catches the character and
/// shows the try's reward, which taking claims before the way back to the alley.
/// </summary>
public class AugmentedRealityMain : MonoBehaviour
{
    public static event Action OnCatch;

    public void Catch()
    {
        OnCatch?.Invoke();
        var reward = GameManager.Instance.AugmentManager.Reward;
        var shown = reward.Resources.Protect().Concat(reward.Boosters.Protect()).Concat(reward.Packs.Protect()).First();
        WindowsStorage.ShowWindow<WindowCatchAllController>().Init(shown, Take, Camera.main);
    }

    private void Take()
    {
        GameManager.Instance.netManager.ClaimAugmentReality(ClaimSuccessHandler, ClaimErrorHandler);
    }

    /// <summary>
    /// The server gave the reward, so the player's rules take it too and the try is over.
    /// </summary>
    private void ClaimSuccessHandler(NetManager.ClaimAugmentRealityNetResponse response)
    {
        var augmentManager = GameManager.Instance.AugmentManager;
        var augmentedReality = GameManager.Instance.playerBl.AugmentedReality;
        GameManager.Instance.playerBl.Steward.TakeObjectPack(augmentManager.Reward);
        augmentManager.Reward = null;
        augmentManager.ArCharacterId = null;
        augmentedReality.Reward = null;
        augmentedReality.Character = null;
        GlobalsController.Instance.sceneChangerController.AugmentToAlley();
    }

    private void ClaimErrorHandler(NetManager.ClaimAugmentRealityNetResponse response)
    {
        Debug.LogError("ClaimAugmentRealityErrorHandler " + response.OperationState);
        GlobalsController.Instance.sceneChangerController.AugmentToAlley();
    }
}
