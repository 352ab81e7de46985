/// <summary>
/// Second pass through the ChooseMatch3Bonus button. It is ready once
/// TutorialStepBuyMatch3BonusFirstTime is complete, which is checked at Initialize and again in the
/// completion callback. It completes when TutorialStepStartMatch3FifthTime completes.
/// </summary>
public class TutorialStepChooseMatch3BonusSecondTime: TutorialStep
{
    public TutorialStepChooseMatch3BonusSecondTime(bool isComplete)
        : base("TutorialStepChooseMatch3BonusSecondTime", isComplete, TutorialButtonTypes.ChooseMatch3Bonus)
    {
    }

    protected override void Initialize()
    {
        base.Initialize();
        if (TutorialController.IsStepComplete("TutorialStepBuyMatch3BonusFirstTime"))
        {
            Ready();
        }
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        // The IsComplete guard stops a late completion of the buy step from making an already
        // finished step ready again.
        if (!IsComplete && step.Id == "TutorialStepBuyMatch3BonusFirstTime")
        {
            Ready();
        }
        if (!IsComplete && step.Id == "TutorialStepStartMatch3FifthTime")
        {
            Complete();
        }
    }
}
