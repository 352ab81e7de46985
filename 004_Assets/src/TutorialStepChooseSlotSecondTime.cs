/*
 * Second ChooseHillSlot step, bound to the first slot of the first hill in the first alley of the
 * first park. It becomes ready only when three conditions hold: that slot is at stage index 1,
 * TutorialStepStartMatch3SecondTime is complete, and the upgrade-slot window is showing. It
 * completes once the slot's stage index passes 1. Each slot change reruns CheckComplete and each
 * WindowUpgradeSlotController shown reruns CheckReady, so the three conditions can line up in any
 * order.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialStepChooseSlotSecondTime : TutorialStep
{
    private JaltaBex.Shared.Bl.Slot _blSlot = null;

    public TutorialStepChooseSlotSecondTime(bool isComplete)
        : base("TutorialStepChooseSlotSecondTime", isComplete, TutorialButtonTypes.ChooseHillSlot)
    {
        this.IsAdditionalButtonsAvailable = true;
        // The slot is resolved once, in the constructor. _blSlot stays null if the park, alley,
        // hill or slot is missing.
        GetHillSlot();
    }

    protected override void CheckComplete()
    {
        base.CheckComplete();
        // A missing slot counts as complete, as in TutorialStepOpenWindowSlotsSecondTime.
        if (this._blSlot == null || this._blSlot.CurrentStageIndex > 1)
        {
            Complete();
        }
    }

    protected override void CheckReady()
    {
        base.CheckReady();
        var isStepMath3 = TutorialController.IsStepComplete("TutorialStepStartMatch3SecondTime");
        var isWindowShowing = WindowsStorage.IsShowing<WindowUpgradeSlotController>();
        // All three must hold at the same moment. For example, a slot at stage 1 with the window
        // closed waits for the next OnShowWindow.
        if (this._blSlot.CurrentStageIndex == 1 && isStepMath3 && isWindowShowing)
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

        WindowsStorage.OnShowWindow += OnShowWindow;
    }

    protected override void Unsubscribe()
    {
        base.Unsubscribe();
        if (this._blSlot != null)
        {
            this._blSlot.OnChange -= this.OnSlotChange;
        }
        WindowsStorage.OnShowWindow -= OnShowWindow;
    }

    protected override void OnSceneChange(Scene scene1, Scene scene2)
    {
        base.OnSceneChange(scene1, scene2);
        // A scene change clears IsPassed, so a pass recorded before leaving the scene is reset.
        IsPassed = false;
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
        CheckComplete();
    }

    private void OnShowWindow(BaseWindowController baseWindowController)
    {
        if (baseWindowController is WindowUpgradeSlotController)
        {
            CheckReady();
        }
    }
}
