/// <summary>
/// A play-button step paired with TutorialStepPreStartMatch3FourthTime. Initialization completes it
/// if that step is complete, or readies it if that step is passed. Later events do the same,
/// skipping a step that is already ready or complete; the passed handler does not call its base.
/// Each scene change clears Passed and Ready, and shadows are forced off.
/// </summary>
public class TutorialStepStartMatch3FourthTime : TutorialStep
{
	public TutorialStepStartMatch3FourthTime(bool isComplete) : base("TutorialStepStartMatch3FourthTime", isComplete, TutorialButtonTypes.PlayMatch3)
	{
		ForceOffShadowOnTop = true;
		ForceOffShadowOnBottom = true;
	}

	protected override void Initialize()
	{
		base.Initialize();
		if (TutorialController.IsStepComplete("TutorialStepPreStartMatch3FourthTime"))
		{
			Complete();
		}
		else if (TutorialController.IsStepPassed("TutorialStepPreStartMatch3FourthTime"))
		{
			Ready();
		}
	}

	protected override void OnAnyStepPassedCallback(TutorialStep step)
	{
		if (!base.IsReady && !base.IsComplete && step.Id == "TutorialStepPreStartMatch3FourthTime")
		{
			Ready();
		}
	}

	protected override void OnAnyStepCompleteCallback(TutorialStep step)
	{
		base.OnAnyStepCompleteCallback(step);
		if (!base.IsComplete && step.Id == "TutorialStepPreStartMatch3FourthTime")
		{
			Complete();
		}
	}

	protected override void OnSceneChange(UnityEngine.SceneManagement.Scene scene1, UnityEngine.SceneManagement.Scene scene)
	{
		IsPassed = false;
		IsReady = false;
	}
}
