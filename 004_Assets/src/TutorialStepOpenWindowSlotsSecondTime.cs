/*
 * OpenHillSlotsWindow step for the first slot of the first hill, used in the second slot
 * walkthrough. Initialize resolves the slot first and completes the step if the slot is missing or
 * already at stage index 2 or higher. Otherwise it makes the step ready if
 * TutorialStepStartMatch3SecondTime is complete. While the step is unfinished, the slot's OnChange
 * event completes it once the stage reaches 2.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using System;
using System.Linq;

public class TutorialStepOpenWindowSlotsSecondTime: TutorialStep
{
    private JaltaBex.Shared.Bl.Slot _blSlot = null;

    public TutorialStepOpenWindowSlotsSecondTime(bool isComplete)
        : base("TutorialStepOpenWindowSlotsSecondTime", isComplete, TutorialButtonTypes.OpenHillSlotsWindow)
    {
    }

    protected override void Initialize()
    {
        this.GetHillSlot();
        base.Initialize();
        // Stage 2 is the threshold. A slot still at stage 1 keeps this step open, which is also
        // the stage TutorialStepChooseSlotSecondTime needs before it can become ready.
        if (this._blSlot == null || this._blSlot.CurrentStageIndex >= 2)
        {
            Complete();
            return;
        }
        if (TutorialController.IsStepComplete("TutorialStepStartMatch3SecondTime"))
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
        // Skips repeated handling once the step is ready or finished.
        if (IsReady || IsComplete)
        {
            return;
        }
        if (step.Id == "TutorialStepStartMatch3SecondTime")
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
        // For example, a change from stage 1 to 2 completes the step, while a change from 0 to 1
        // does not.
        if (this._blSlot.CurrentStageIndex >= 2)
        {
            Complete();
        }
    }
}
