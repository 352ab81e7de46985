/// <summary>
/// A play step that follows TutorialStepPreStartMatch3SecondTime. It is completed when that step
/// completes and readied when it is passed, both at initialization and through later events, which
/// are guarded against an already ready or complete state. Scene changes clear Passed and Ready
/// without calling the base handler, and both shadows are forced off.
/// </summary>
public class TutorialStepStartMatch3SecondTime : TutorialStep
{
	public TutorialStepStartMatch3SecondTime(bool isComplete) : base("TutorialStepStartMatch3SecondTime", isComplete, TutorialButtonTypes.PlayMatch3)
	{
		ForceOffShadowOnTop = true;
		ForceOffShadowOnBottom = true;
	}

	protected override void Initialize()
	{
		base.Initialize();
		if (TutorialController.IsStepComplete("TutorialStepPreStartMatch3SecondTime"))
		{
			Complete();
		}
		else if (TutorialController.IsStepPassed("TutorialStepPreStartMatch3SecondTime"))
		{
			Ready();
		}
	}

	protected override void OnAnyStepPassedCallback(TutorialStep step)
	{
		if (!base.IsReady && !base.IsComplete && step.Id == "TutorialStepPreStartMatch3SecondTime")
		{
			Ready();
		}
	}

	protected override void OnAnyStepCompleteCallback(TutorialStep step)
	{
		base.OnAnyStepCompleteCallback(step);
		if (!base.IsComplete && step.Id == "TutorialStepPreStartMatch3SecondTime")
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
