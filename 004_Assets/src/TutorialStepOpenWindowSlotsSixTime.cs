/// <summary>
/// Ready after TutorialStepSwipeToFirstHill completes, yet Initialize completes it on the same
/// condition, so a restored session skips it.
/// </summary>
public class TutorialStepOpenWindowSlotsSixTime: TutorialStep
{
    public TutorialStepOpenWindowSlotsSixTime(bool isComplete)
        : base("TutorialStepOpenWindowSlotsSixTime", isComplete, TutorialButtonTypes.OpenHillSlotsWindow)
    {
    }

    protected override void Initialize()
    {
        base.Initialize();
        if (TutorialController.IsStepComplete("TutorialStepSwipeToFirstHill"))
        {
            Complete();
        }
    }

    protected override void Passed()
    {
        base.Passed();
        // Pressing the target completes this step.
        Complete();
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        if (step.Id == "TutorialStepSwipeToFirstHill")
        {
            Ready();
        }
    }
}
