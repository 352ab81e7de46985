/*
 * Tutorial step on the BuildHillSlot button that follows the state of
 * TutorialStepChooseSlotThirdTime. It completes when that step is complete and becomes ready when
 * that step is passed. Initialize checks both conditions at start, completion first, and the two
 * callbacks catch the same transitions later.
 */
using JaltaBex.Shared.Bl;
using System.Collections.Generic;
using UnityEngine;

public class TutorialStepBuildSlotThirdTime: TutorialStep
{
    public TutorialStepBuildSlotThirdTime(bool isComplete)
        : base("TutorialStepBuildSlotThirdTime", isComplete, TutorialButtonTypes.BuildHillSlot)
    {
        _unblockButtonTypes = new List<TutorialButtonTypes>() { TutorialButtonTypes.ChooseHillSlot };
    }

    protected override void Initialize()
    {
        base.Initialize();
        // Completion takes priority. The early return keeps a step whose predecessor is already
        // finished from also calling Ready.
        if (TutorialController.IsStepComplete("TutorialStepChooseSlotThirdTime"))
        {
            Complete();
            return;
        }

        if (TutorialController.IsStepPassed("TutorialStepChooseSlotThirdTime"))
        {
            Ready();
        }
    }

    protected override void OnAnyStepPassedCallback(TutorialStep step)
    {
        base.OnAnyStepPassedCallback(step);
        if (!IsReady && step.Id == "TutorialStepChooseSlotThirdTime")
        {
            Ready();
        }
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        if (!IsComplete && step.Id == "TutorialStepChooseSlotThirdTime")
        {
            Complete();
        }
    }
}
