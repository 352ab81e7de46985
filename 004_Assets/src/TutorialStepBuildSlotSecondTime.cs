/*
 * Tutorial step for the second hill-slot build, following "TutorialStepChooseSlotSecondTime". On
 * initialize it completes if that step is complete and otherwise becomes ready if that step is
 * passed; the step callbacks do the same later.
 */
using UnityEngine.SceneManagement;

public class TutorialStepBuildSlotSecondTime : TutorialStep
{
    public TutorialStepBuildSlotSecondTime(bool isComplete) : base("TutorialStepBuildSlotSecondTime", isComplete, TutorialButtonTypes.BuildHillSlot)
    {
    }

    protected override void Initialize()
    {
        base.Initialize();
        if (TutorialController.IsStepComplete("TutorialStepChooseSlotSecondTime"))
        {
            Complete();
            return;
        }

        if (TutorialController.IsStepPassed("TutorialStepChooseSlotSecondTime"))
        {
            Ready();
        }
    }

    protected override void OnAnyStepPassedCallback(TutorialStep step)
    {
        base.OnAnyStepPassedCallback(step);
        // The IsReady and IsComplete guards keep a repeated callback from readying or completing
        // this step twice.
        if (IsReady == false && step.Id == "TutorialStepChooseSlotSecondTime")
        {
            Ready();
        }
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        if (IsComplete == false && step.Id == "TutorialStepChooseSlotSecondTime")
        {
            Complete();
        }
    }
}
