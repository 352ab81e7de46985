/// <summary>
/// OpenParksWindow button step that becomes ready once TutorialStepTakePinataReward is complete,
/// found by either CheckReady or the completion callback. It completes as soon as it is passed.
/// </summary>
public class TutorialStepOpenParksWindow: TutorialStep
{
    public TutorialStepOpenParksWindow(bool isComplete)
        : base("TutorialStepOpenParksWindow", isComplete, TutorialButtonTypes.OpenParksWindow)
    {
    }

    protected override void CheckReady()
    {
        base.CheckReady();
        if (TutorialController.IsStepComplete("TutorialStepTakePinataReward"))
        {
            Ready();
        }
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        if (step.Id == "TutorialStepTakePinataReward")
        {
            Ready();
        }
    }

    protected override void Passed()
    {
        base.Passed();
        // Completing on pass is what lets TutorialStepGoToAlley, which waits for this step's
        // completion, become ready.
        Complete();
    }
}
