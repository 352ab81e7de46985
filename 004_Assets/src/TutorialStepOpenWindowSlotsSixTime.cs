/// <summary>
/// Ready after TutorialStepSwipeToFirstHill completes, and in a restored session that has it
/// complete.
/// </summary>
public class TutorialStepOpenWindowSlotsSixTime: TutorialStep
{
    /// <summary>
    /// Uses the OpenHillSlotsWindow button, like the other slot-window steps.
    /// </summary>
    public TutorialStepOpenWindowSlotsSixTime(bool isComplete)
        : base("TutorialStepOpenWindowSlotsSixTime", isComplete, TutorialButtonTypes.OpenHillSlotsWindow)
    {
    }

    protected override void Initialize()
    {
        base.Initialize();
        if (TutorialController.IsStepComplete("TutorialStepSwipeToFirstHill"))
        {
            Ready();
        }
    }

    /// <summary>
    /// Being passed is the only way this class completes the step.
    /// </summary>
    protected override void Passed()
    {
        base.Passed();
        Complete();
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        // Handles the swipe step finishing while this step is live; Initialize covers the case
        // where it had already finished.
        if (step.Id == "TutorialStepSwipeToFirstHill")
        {
            Ready();
        }
    }
}
