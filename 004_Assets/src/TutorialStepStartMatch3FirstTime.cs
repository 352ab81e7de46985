/*
 * A play-button step that follows TutorialStepPreStartMatch3FirstTime. It becomes ready when that
 * step is passed and completes when that step completes, through both the checks and the any-step
 * events. Shadows are forced off at the top and bottom.
 */
using UnityEngine.SceneManagement;

public class TutorialStepStartMatch3FirstTime : TutorialStep
{
	public TutorialStepStartMatch3FirstTime(bool isComplete) : base("TutorialStepStartMatch3FirstTime", isComplete, TutorialButtonTypes.PlayMatch3)
	{
		ForceOffShadowOnTop = true;
		ForceOffShadowOnBottom = true;
	}

	protected override void CheckComplete()
	{
		base.CheckComplete();
		if (TutorialController.IsStepComplete("TutorialStepPreStartMatch3FirstTime"))
		{
			Complete();
		}
	}

	protected override void CheckReady()
	{
		base.CheckReady();
		if (TutorialController.IsStepPassed("TutorialStepPreStartMatch3FirstTime"))
		{
			Ready();
		}
	}

	protected override void OnAnyStepPassedCallback(TutorialStep step)
	{
		base.OnAnyStepPassedCallback(step);
		if (step.Id == "TutorialStepPreStartMatch3FirstTime")
		{
			Ready();
		}
	}

	protected override void OnAnyStepCompleteCallback(TutorialStep step)
	{
		base.OnAnyStepCompleteCallback(step);
		if (step.Id == "TutorialStepPreStartMatch3FirstTime")
		{
			Complete();
		}
	}

	protected override void OnSceneChange(Scene scene1, Scene scene)
	{
		base.OnSceneChange(scene1, scene);
		// Both flags are cleared on a scene change, so the step becomes ready again only by a
		// fresh check or a new pass of the pre-start step.
		IsPassed = false;
		IsReady = false;
	}
}
