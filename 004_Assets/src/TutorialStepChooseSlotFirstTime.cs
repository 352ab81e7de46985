/*
 * Drives the ChooseHillSlot button in the first slot walkthrough by following
 * TutorialStepOpenWindowSlotsFirstTime: passing that step makes this one ready, and completing it
 * completes this one. CheckReady and CheckComplete read the same two facts from TutorialController
 * for the case where those events happened before this step was checked. The callbacks react when
 * they happen later.
 */
using JaltaBex.Shared.Bl;
using UnityEngine.SceneManagement;

public class TutorialStepChooseSlotFirstTime: TutorialStep
{
    public TutorialStepChooseSlotFirstTime(bool isComplete)
        : base("TutorialStepChooseSlotFirstTime", isComplete, TutorialButtonTypes.ChooseHillSlot)
    {
    }

    protected override void CheckComplete()
    {
        base.CheckComplete();
        if (TutorialController.IsStepComplete("TutorialStepOpenWindowSlotsFirstTime"))
        {
            Complete();
        }
    }

    protected override void CheckReady()
    {
        base.CheckReady();
        if (TutorialController.IsStepPassed("TutorialStepOpenWindowSlotsFirstTime"))
        {
            Ready();
        }
    }

    protected override void OnAnyStepPassedCallback(TutorialStep step)
    {
        base.OnAnyStepPassedCallback(step);
        if (step.Id == "TutorialStepOpenWindowSlotsFirstTime")
        {
            Ready();
        }
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        if (step.Id == "TutorialStepOpenWindowSlotsFirstTime")
        {
            Complete();
        }
    }
}
