/*
 * Third ChooseHillSlot step that follows TutorialStepOpenWindowSlotsThirdTime: it is ready when
 * that step is passed and complete when that step is complete. Initialize checks both at start and
 * returns after completing. The callbacks, guarded by IsReady and IsComplete, catch later
 * transitions. Additional buttons are allowed and _buttonOffset is set to (120, 0).
 */
using JaltaBex.Shared.Bl;
using UnityEngine;

public class TutorialStepChooseSlotThirdTime : TutorialStep
{
    public TutorialStepChooseSlotThirdTime(bool isComplete)
        : base("TutorialStepChooseSlotThirdTime", isComplete, TutorialButtonTypes.ChooseHillSlot)
    {
        this.IsAdditionalButtonsAvailable = true;
        this._buttonOffset = new Vector3(120, 0);
    }

    protected override void Initialize()
    {
        base.Initialize();
        if (TutorialController.IsStepComplete("TutorialStepOpenWindowSlotsThirdTime"))
        {
            Complete();
            return;
        }

        if (TutorialController.IsStepPassed("TutorialStepOpenWindowSlotsThirdTime"))
        {
            Ready();
        }
    }

    protected override void OnAnyStepPassedCallback(TutorialStep step)
    {
        base.OnAnyStepPassedCallback(step);
        if (!IsReady && step.Id == "TutorialStepOpenWindowSlotsThirdTime")
        {
            Ready();
        }
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        if (!IsComplete && step.Id == "TutorialStepOpenWindowSlotsThirdTime")
        {
            Complete();
        }
    }
}
