/// <summary>
/// Highlights the reward button after the piñata is destroyed.
/// </summary>
public class TutorialStepTakePinataReward : TutorialStep
{
	public TutorialStepTakePinataReward(bool isComplete) : base("TutorialStepTakePinataReward", isComplete, TutorialButtonTypes.TakePinataReward)
	{
		ForceOffShadowOnTop = true;
		ForceOffShadowOnBottom = true;
	}

	protected override void CheckComplete()
	{
		base.CheckComplete();
		// Completion follows the destroy step, so on load this step is skipped once it is done.
		if (TutorialController.IsStepComplete("TutorialStepDestroyPinata"))
		{
			Complete();
		}
	}

	protected override void OnAnyStepCompleteCallback(TutorialStep step)
	{
		base.OnAnyStepCompleteCallback(step);
		if (step.Id == "TutorialStepDestroyPinata")
		{
			Ready();
		}
	}

	protected override void Passed()
	{
		base.Passed();
		// One click on the reward finishes the step.
		Complete();
	}
}
