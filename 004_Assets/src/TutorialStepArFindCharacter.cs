/*
 * Tutorial step that becomes ready once the active scene is "ARScene". It completes when
 * AugmentedRealityMain raises OnCatch, when it is already recorded complete, or when the
 * "TutorialStepGoAr" step completes. Readiness is checked again on every scene change and when
 * "TutorialStepGoAr" is passed.
 */
using UnityEngine.SceneManagement;

public class TutorialStepArFindCharacter : TutorialStep
{
    public TutorialStepArFindCharacter(bool isComplete) : base("TutorialStepArFindCharacter", isComplete, TutorialButtonTypes.Empty)
    {
        ShowTapToContinueText = true;
    }

    protected override void CheckComplete()
    {
        base.CheckComplete();
        if (TutorialController.IsStepComplete("TutorialStepArFindCharacter"))
        {
            Complete();
        }
    }

    protected override void CheckReady()
    {
        base.CheckReady();
        if (SceneManager.GetActiveScene().name == "ARScene")
        {
            Ready();
        }
    }

    protected override void Subscribe()
    {
        base.Subscribe();
        AugmentedRealityMain.OnCatch += Complete;
    }

    protected override void Unsubscribe()
    {
        base.Unsubscribe();
        AugmentedRealityMain.OnCatch -= Complete;
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        if (step.Id == "TutorialStepGoAr")
        {
            Complete();
        }
    }

    protected override void OnAnyStepPassedCallback(TutorialStep step)
    {
        base.OnAnyStepPassedCallback(step);
        if (step.Id == "TutorialStepGoAr")
        {
            CheckReady();
        }
    }

    protected override void OnSceneChange(Scene scene1, Scene scene2)
    {
        base.OnSceneChange(scene1, scene2);
        // Every scene change rechecks readiness, so arriving in "ARScene" readies the step.
        CheckReady();
    }
}
