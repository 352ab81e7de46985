/// <summary>
/// Highlights the garden slot for watering after planting is passed.
/// </summary>
public class TutorialStepWateringSprout : TutorialStep
{
	public TutorialStepWateringSprout(bool isComplete) : base("TutorialStepWateringSprout", isComplete, TutorialButtonTypes.WateringGardenSlot)
	{
	}

	protected override void Passed()
	{
		base.Passed();
		Complete();
	}

	protected override void OnAnyStepPassedCallback(TutorialStep step)
	{
		base.OnAnyStepPassedCallback(step);
		// Ready follows the plant step being passed, not completed.
		if (step.Id == "TutorialStepPlantSprout")
		{
			Ready();
		}
	}
}
