/*
 * OpenHillSlotsWindow step for the first slot of the first hill in the first alley of the first
 * park. It is ready once TutorialStepStartMatch3FirstTime is complete. It finishes when the slot's
 * stage index is above 0, seen either at CheckComplete or through the slot's OnChange event. A
 * missing slot makes it complete at once. TutorialStepChooseSlotFirstTime takes its own completion
 * from this step.
 */
using JaltaBex.Shared.Bl;
using System;
using System.Linq;
using UnityEngine.SceneManagement;

public class TutorialStepOpenWindowSlotsFirstTime: TutorialStep
{
    private JaltaBex.Shared.Bl.Slot _blSlot = null;

    public TutorialStepOpenWindowSlotsFirstTime(bool isComplete)
        : base("TutorialStepOpenWindowSlotsFirstTime", isComplete, TutorialButtonTypes.OpenHillSlotsWindow)
    {
        this.GetHillSlot();
    }

    protected override void CheckComplete()
    {
        base.CheckComplete();
        if (this._blSlot == null || this._blSlot.CurrentStageIndex > 0)
        {
            Complete();
        }
    }

    protected override void CheckReady()
    {
        base.CheckReady();
        if (TutorialController.IsStepComplete("TutorialStepStartMatch3FirstTime"))
        {
            Ready();
        }
    }

    protected override void Subscribe()
    {
        base.Subscribe();
        // Only an unfinished step with a slot attaches the handler, so a step created already
        // complete never listens.
        if (!IsComplete && this._blSlot != null)
        {
            this._blSlot.OnChange += this.OnSlotChange;
        }
    }

    protected override void Unsubscribe()
    {
        base.Unsubscribe();
        if (this._blSlot != null)
        {
            this._blSlot.OnChange -= this.OnSlotChange;
        }
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        // This guard stops a repeated Ready once the step is ready or finished.
        if (IsReady || IsComplete)
        {
            return;
        }
        if (step.Id == "TutorialStepStartMatch3FirstTime")
        {
            Ready();
        }
    }

    private void GetHillSlot()
    {
        var park = JaltaBex.Client.GameManager.Instance.playerBl.ParkManager.Parks.First();
        if (park == null || park.Alleys.Count <= 0)
        {
            return;
        }

        var alley = park.Alleys[0];
        if (alley.Hills.Count <= 0)
        {
            return;
        }

        var hill = alley.Hills[0];
        if (hill.Slots.Count <= 0)
        {
            return;
        }

        this._blSlot = hill.Slots[0];
    }

    private void OnSlotChange(object sender, EventArgs eventArgs)
    {
        // Any stage above 0, for example 1, finishes the step. Changes that leave the stage at 0
        // are ignored.
        if (this._blSlot.CurrentStageIndex > 0)
        {
            Complete();
        }
    }
}
