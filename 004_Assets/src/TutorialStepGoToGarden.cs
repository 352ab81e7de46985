/*
 * OpenGarden button step that is ready once TutorialStepGetFirstSprout is passed and complete once
 * TutorialStepWateringSprout is complete. Each condition is checked both at check time and in the
 * matching callback.
 */
using UnityEngine.SceneManagement;

public class TutorialStepGoToGarden : TutorialStep
{
    public TutorialStepGoToGarden(bool isComplete)
        : base("TutorialStepGoToGarden", isComplete, TutorialButtonTypes.OpenGarden)
    {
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
        // Passed, not complete, is the trigger here, because TutorialStepGetFirstSprout only
        // completes after the watering step.
        if (TutorialController.IsStepPassed("TutorialStepGetFirstSprout"))
        {
            Ready();
        }
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        if (step.Id == "TutorialStepWateringSprout")
        {
            Complete();
        }
    }

    protected override void OnAnyStepPassedCallback(TutorialStep step)
    {
        base.OnAnyStepPassedCallback(step);
        if (step.Id == "TutorialStepGetFirstSprout")
        {
            Ready();
        }
    }
}
