/// <summary>
/// A play step that mirrors TutorialStepPreStartMatch3ThirdTime. Its completion completes this
/// step, and a pass readies it, both at initialization and from later events guarded by IsReady and
/// IsComplete. Every scene change resets Passed and Ready without the base handler, and top and
/// bottom shadows stay forced off.
/// </summary>
public class TutorialStepStartMatch3ThirdTime : TutorialStep
{
	public TutorialStepStartMatch3ThirdTime(bool isComplete) : base("TutorialStepStartMatch3ThirdTime", isComplete, TutorialButtonTypes.PlayMatch3)
	{
		ForceOffShadowOnTop = true;
		ForceOffShadowOnBottom = true;
	}

	protected override void Initialize()
	{
		base.Initialize();
		if (TutorialController.IsStepComplete("TutorialStepPreStartMatch3ThirdTime"))
		{
			Complete();
		}
		else if (TutorialController.IsStepPassed("TutorialStepPreStartMatch3ThirdTime"))
		{
			Ready();
		}
	}

	protected override void OnAnyStepPassedCallback(TutorialStep step)
	{
		if (!base.IsReady && !base.IsComplete && step.Id == "TutorialStepPreStartMatch3ThirdTime")
		{
			Ready();
		}
	}

	protected override void OnAnyStepCompleteCallback(TutorialStep step)
	{
		base.OnAnyStepCompleteCallback(step);
		if (!base.IsComplete && step.Id == "TutorialStepPreStartMatch3ThirdTime")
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
