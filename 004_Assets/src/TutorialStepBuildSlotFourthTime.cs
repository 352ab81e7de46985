/*
 * Tutorial step for the fourth hill-slot build, following "TutorialStepChooseSlotFourthTime". On
 * initialize it completes if that step is complete and otherwise becomes ready if that step is
 * passed; the step callbacks do the same later.
 */
using UnityEngine.SceneManagement;

public class TutorialStepBuildSlotFourthTime : TutorialStep
{
    public TutorialStepBuildSlotFourthTime(bool isComplete) : base("TutorialStepBuildSlotFourthTime", isComplete, TutorialButtonTypes.BuildHillSlot)
    {
    }

    protected override void Initialize()
    {
        base.Initialize();
        if (TutorialController.IsStepComplete("TutorialStepChooseSlotFourthTime"))
        {
            Complete();
            return;
        }

        if (TutorialController.IsStepPassed("TutorialStepChooseSlotFourthTime"))
        {
            Ready();
        }
    }

    protected override void OnAnyStepPassedCallback(TutorialStep step)
    {
        base.OnAnyStepPassedCallback(step);
        // The IsReady and IsComplete guards keep a repeated callback from readying or completing
        // this step twice.
        if (IsReady == false && step.Id == "TutorialStepChooseSlotFourthTime")
        {
            Ready();
        }
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        if (IsComplete == false && step.Id == "TutorialStepChooseSlotFourthTime")
        {
            Complete();
        }
    }
}
