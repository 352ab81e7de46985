/*
 * Tutorial step for building a hill slot the first time, tied entirely to
 * "TutorialStepChooseSlotFirstTime". It becomes ready when that step is passed and completes when
 * that step completes, both in the checks and through the step callbacks.
 */
using UnityEngine.SceneManagement;

public class TutorialStepBuildSlotFirstTime : TutorialStep
{
    public TutorialStepBuildSlotFirstTime(bool isComplete) : base("TutorialStepBuildSlotFirstTime", isComplete, TutorialButtonTypes.BuildHillSlot)
    {
    }

    protected override void CheckComplete()
    {
        base.CheckComplete();
        // Kept in step with the choose step: once that step is complete, so is this one.
        if (TutorialController.IsStepComplete("TutorialStepChooseSlotFirstTime"))
        {
            Complete();
        }
    }

    protected override void CheckReady()
    {
        base.CheckReady();
        if (TutorialController.IsStepPassed("TutorialStepChooseSlotFirstTime"))
        {
            Ready();
        }
    }

    protected override void OnAnyStepPassedCallback(TutorialStep step)
    {
        base.OnAnyStepPassedCallback(step);
        if (step.Id == "TutorialStepChooseSlotFirstTime")
        {
            Ready();
        }
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step); 
        if (step.Id == "TutorialStepChooseSlotFirstTime")
        {
            Complete();
        }
    }
}
