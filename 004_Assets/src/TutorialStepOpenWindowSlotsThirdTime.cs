/*
 * OpenHillSlotsWindow step for the first slot of the first hill, used in the third slot
 * walkthrough. Initialize resolves the slot before base initialization and completes the step if
 * the slot is already at stage index 3 or higher. Otherwise it makes the step ready once
 * TutorialStepStartMatch3ThirdTime is complete. The slot's OnChange event then completes the step
 * when the stage reaches 3, and TutorialStepChooseSlotThirdTime follows this step's state.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using System;
using System.Linq;

public class TutorialStepOpenWindowSlotsThirdTime: TutorialStep
{
    private JaltaBex.Shared.Bl.Slot _blSlot = null;

    public TutorialStepOpenWindowSlotsThirdTime(bool isComplete)
        : base("TutorialStepOpenWindowSlotsThirdTime", isComplete, TutorialButtonTypes.OpenHillSlotsWindow)
    {
    }

    protected override void Initialize()
    {
        this.GetHillSlot();
        base.Initialize();

        // A missing slot leaves this step neither ready nor complete, whereas the second-time step
        // completes in that case.
        if (this._blSlot == null)
        {
            return;
        }

        if (this._blSlot.CurrentStageIndex >= 3)
        {
            Complete();
            return;
        }
        if (TutorialController.IsStepComplete("TutorialStepStartMatch3ThirdTime"))
        {
            Ready();
        }
    }

    protected override void Subscribe()
    {
        base.Subscribe();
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
        if (IsReady || IsComplete)
        {
            return;
        }
        if (step.Id == "TutorialStepStartMatch3ThirdTime")
        {
            Ready();
        }
    }

    private void GetHillSlot()
    {
        var park = GameManager.Instance.playerBl.ParkManager.Parks.First();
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
        // For example, a change from stage 2 to 3 completes the step; changes below stage 3 are
        // ignored.
        if (this._blSlot.CurrentStageIndex >= 3)
        {
            Complete();
        }
    }
}
