/// <summary>
/// Fourth ChooseHillSlot step, following TutorialStepOpenWindowSlotsFourthTime: it is ready once
/// that step is passed and complete once that step is complete. Initialize checks completion first
/// and returns, so a finished predecessor does not also trigger Ready. The IsReady and IsComplete
/// guards in the callbacks skip repeated transitions.
/// </summary>
public class TutorialStepChooseSlotFourthTime : TutorialStep
{
    public TutorialStepChooseSlotFourthTime(bool isComplete)
        : base("TutorialStepChooseSlotFourthTime", isComplete, TutorialButtonTypes.ChooseHillSlot)
    {
    }

    protected override void Initialize()
    {
        base.Initialize();
        if (TutorialController.IsStepComplete("TutorialStepOpenWindowSlotsFourthTime"))
        {
            Complete();
            return;
        }

        if (TutorialController.IsStepPassed("TutorialStepOpenWindowSlotsFourthTime"))
        {
            Ready();
        }
    }

    protected override void OnAnyStepPassedCallback(TutorialStep step)
    {
        base.OnAnyStepPassedCallback(step);
        if (!IsReady && step.Id == "TutorialStepOpenWindowSlotsFourthTime")
        {
            Ready();
        }
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        if (!IsComplete && step.Id == "TutorialStepOpenWindowSlotsFourthTime")
        {
            Complete();
        }
    }
}
