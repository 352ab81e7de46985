/*
 * Tap-to-continue step that becomes ready when the wallet holds more than zero seeds and the
 * active scene is CityScene; this is rechecked on every scene change. It completes once
 * TutorialStepWateringSprout is complete, whether that is found at check time or reported by the
 * completion callback.
 */
using JaltaBex.Client;
using JaltaBex.Client.Enums;
using UnityEngine.SceneManagement;

public class TutorialStepGetFirstSprout: TutorialStep
{
    public TutorialStepGetFirstSprout(bool isComplete)
        :base("TutorialStepGetFirstSprout", isComplete, TutorialButtonTypes.Empty)
    {
        this.ShowTapToContinueText = true;
    }

    protected override void CheckComplete()
    {
        base.CheckComplete();
        if (TutorialController.IsStepComplete("TutorialStepWateringSprout"))
        {
            Complete();
        }
    }

    protected override void CheckReady()
    {
        base.CheckReady();
        var wallet = GameManager.Instance.playerBl.Wallet;
        var isEnoughSeeds = wallet.Seeds > 0f;
        // The scene is matched by name, so renaming the CityScene scene means this check no longer
        // passes.
        var isCityScene = SceneManager.GetActiveScene().name == "CityScene";
        if (isEnoughSeeds && isCityScene)
        {
            Ready();
        }
    }

    protected override void OnSceneChange(Scene scene1, Scene scene2)
    {
        base.OnSceneChange(scene1, scene2);
        CheckReady();
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        if (step.Id == "TutorialStepWateringSprout")
        {
            Complete();
        }
    }
}
