/*
 * Tap-to-continue step that watches the second slot of the first hill in the first alley of the
 * first park. It becomes ready, and also completes, once that slot's stage index is above 0; being
 * passed completes it as well. Each slot change reruns CheckReady, so a stage rising during play
 * triggers Ready. The slot is resolved once in the constructor and stays null if any level is
 * missing.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using System;
using System.Linq;

public class TutorialStepFeedCharacter : TutorialStep
{
    private JaltaBex.Shared.Bl.Slot _blSlot = null;

    public TutorialStepFeedCharacter(bool isComplete)
        : base("TutorialStepFeedCharacter", isComplete, TutorialButtonTypes.Empty)
    {
        this.ShowTapToContinueText = true;
        this.GetHillSlot();
    }

    protected override void Passed()
    {
        base.Passed();
        // Passing the step is enough to finish it.
        Complete();
    }

    protected override void CheckComplete()
    {
        base.CheckComplete();
        // A missing slot counts as complete, so CheckReady is never reached without one.
        if (this._blSlot == null || this._blSlot.CurrentStageIndex > 0)
        {
            Complete();
        }
    }

    protected override void CheckReady()
    {
        base.CheckReady();
        if (this._blSlot.CurrentStageIndex > 0)
        {
            Ready();
        }
    }

    protected override void Subscribe()
    {
        base.Subscribe();
        if (this._blSlot != null)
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

        // Index 1 is read below, so a hill needs two slots.
        var hill = alley.Hills[0];
        if (hill.Slots.Count <= 1)
        {
            return;
        }

        this._blSlot = hill.Slots[1];
    }

    private void OnSlotChange(object sender, EventArgs eventArgs)
    {
        // Only readiness is rechecked here. Completion comes from Passed or CheckComplete.
        CheckReady();
    }
}
