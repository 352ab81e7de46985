/// <summary>
/// A fifth match-3 play step. Initialization completes it if TutorialStepChooseMatch3BonusFirstTime
/// is already complete; otherwise that step's completion readies it. Being passed completes it at
/// once.
/// </summary>
public class TutorialStepStartMatch3FifthTime : TutorialStep
{
	public TutorialStepStartMatch3FifthTime(bool isComplete) : base("TutorialStepStartMatch3FifthTime", isComplete, TutorialButtonTypes.PlayMatch3)
	{
		ForceOffShadowOnTop = true;
		ForceOffShadowOnBottom = true;
	}

	protected override void Initialize()
	{
		base.Initialize();
		if (TutorialController.IsStepComplete("TutorialStepChooseMatch3BonusFirstTime"))
		{
			Complete();
		}
	}

	protected override void Passed()
	{
		base.Passed();
		Complete();
	}

	protected override void OnAnyStepCompleteCallback(TutorialStep step)
	{
		base.OnAnyStepCompleteCallback(step);
		if (!base.IsComplete && step.Id == "TutorialStepChooseMatch3BonusFirstTime")
		{
			Ready();
		}
	}
}
