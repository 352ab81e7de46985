/*
 * OpenHillSlotsWindow step for the second slot of the first hill, used in the fourth slot
 * walkthrough. Initialize resolves the slot before running the base initialization. It then
 * completes the step if the slot is past stage 0, or makes it ready if
 * TutorialStepStartMatch3FourthTime is complete. After that, the slot's OnChange event completes
 * the step once the stage rises above 0.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using System;
using System.Linq;

public class TutorialStepOpenWindowSlotsFourthTime: TutorialStep
{
    private JaltaBex.Shared.Bl.Slot _blSlot = null;

    public TutorialStepOpenWindowSlotsFourthTime(bool isComplete)
        : base("TutorialStepOpenWindowSlotsFourthTime", isComplete, TutorialButtonTypes.OpenHillSlotsWindow)
    {
    }

    protected override void Initialize()
    {
        // The lookup runs before base.Initialize, so _blSlot is already set for whatever that call
        // runs.
        this.GetHillSlot();
        base.Initialize();

        // Without a second slot, the step neither completes nor becomes ready here.
        if (this._blSlot == null)
        {
            return;
        }

        if (this._blSlot.CurrentStageIndex > 0)
        {
            Complete();
            return;
        }
        if (TutorialController.IsStepComplete("TutorialStepStartMatch3FourthTime"))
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
        if (step.Id == "TutorialStepStartMatch3FourthTime")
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
        // A count of 1 or less means there is no second slot, so _blSlot stays null.
        if (hill.Slots.Count <= 1)
        {
            return;
        }

        this._blSlot = hill.Slots[1];
    }

    private void OnSlotChange(object sender, EventArgs eventArgs)
    {
        if (this._blSlot.CurrentStageIndex > 0)
        {
            Complete();
        }
    }
}
