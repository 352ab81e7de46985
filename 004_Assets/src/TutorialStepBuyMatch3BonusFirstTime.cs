/// <summary>
/// Tutorial step on the BuyMatch3Bonus button that follows TutorialStepChooseMatch3BonusFirstTime.
/// It becomes ready once that step is passed, whether CheckReady finds it or the passed callback
/// reports it. It completes when that step is complete, or as soon as this step itself is passed.
/// Both shadow overlays are forced off.
/// </summary>
public class TutorialStepBuyMatch3BonusFirstTime: TutorialStep
{
    public TutorialStepBuyMatch3BonusFirstTime(bool isComplete)
        : base("TutorialStepBuyMatch3BonusFirstTime", isComplete, TutorialButtonTypes.BuyMatch3Bonus)
    {
        this.ForceOffShadowOnTop = true;
        this.ForceOffShadowOnBottom = true;
    }

    protected override void CheckComplete()
    {
        base.CheckComplete();
        if (TutorialController.IsStepComplete("TutorialStepChooseMatch3BonusFirstTime"))
        {
            Complete();
        }
    }

    protected override void CheckReady()
    {
        base.CheckReady();
        if (TutorialController.IsStepPassed("TutorialStepChooseMatch3BonusFirstTime"))
        {
            Ready();
        }
    }

    protected override void Passed()
    {
        base.Passed();
        Complete();
    }

    protected override void OnAnyStepPassedCallback(TutorialStep step)
    {
        base.OnAnyStepPassedCallback(step);
        if (!IsReady && step.Id == "TutorialStepChooseMatch3BonusFirstTime")
        {
            Ready();
        }
    }
}
