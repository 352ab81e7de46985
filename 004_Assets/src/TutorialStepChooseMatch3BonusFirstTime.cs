/// <summary>
/// Tutorial step on the ChooseMatch3Bonus button, with both shadow overlays forced off. It becomes
/// ready once TutorialStepFeedCharacter is complete and completes only when
/// TutorialStepBuyMatch3BonusFirstTime completes.
/// </summary>
public class TutorialStepChooseMatch3BonusFirstTime : TutorialStep
{
    public TutorialStepChooseMatch3BonusFirstTime(bool isComplete)
        : base("TutorialStepChooseMatch3BonusFirstTime", isComplete, TutorialButtonTypes.ChooseMatch3Bonus)
    {
        this.ForceOffShadowOnTop = true;
        this.ForceOffShadowOnBottom = true;
    }

    protected override void CheckReady()
    {
        base.CheckReady();
        if (TutorialController.IsStepComplete("TutorialStepFeedCharacter"))
        {
            Ready();
        }
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        if (step.Id == "TutorialStepFeedCharacter")
        {
            Ready();
        }
        // Completion comes from the follow-up buy step finishing, not from this step's own pass.
        if (step.Id == "TutorialStepBuyMatch3BonusFirstTime")
        {
            Complete();
        }
    }
}
