/*
 * A step tied to the button that opens the match-3 start window. It becomes ready once
 * TutorialStepIntro is complete, either on its check or when that step's completion event arrives.
 * It completes as soon as the player's match-3 game level is above zero, which it watches through
 * OnLevelChange.
 */
using JaltaBex.Client;
using UnityEngine.SceneManagement;

public class TutorialStepPreStartMatch3FirstTime : TutorialStep
{
	public TutorialStepPreStartMatch3FirstTime(bool isComplete) : base("TutorialStepPreStartMatch3FirstTime", isComplete, TutorialButtonTypes.OpenStartMatch3Window)
	{
	}

	protected override void CheckComplete()
	{
		base.CheckComplete();
		if (GameManager.Instance.playerBl.Match3.GameLevel > 0)
		{
			Complete();
		}
	}

	protected override void CheckReady()
	{
		base.CheckReady();
		if (TutorialController.IsStepComplete("TutorialStepIntro"))
		{
			Ready();
		}
	}

	protected override void Subscribe()
	{
		base.Subscribe();
		GameManager.Instance.playerBl.Match3.OnLevelChange += OnMatch3LevelChange;
	}

	protected override void Unsubscribe()
	{
		base.Unsubscribe();
		if (GameManager.Instance != null)
		{
			GameManager.Instance.playerBl.Match3.OnLevelChange -= OnMatch3LevelChange;
		}
	}

	protected override void OnAnyStepCompleteCallback(TutorialStep step)
	{
		base.OnAnyStepCompleteCallback(step);
		// Equivalent to step.Id == "TutorialStepIntro"; the IsReady and IsComplete guards stop a
		// repeated Ready.
		if (!(step.Id != "TutorialStepIntro") && !base.IsReady && !base.IsComplete)
		{
			Ready();
		}
	}

	protected override void OnSceneChange(Scene scene1, Scene scene)
	{
		base.OnSceneChange(scene1, scene);
		// Only Passed is reset on a scene change; readiness and completion carry over.
		IsPassed = false;
	}

	private void OnMatch3LevelChange()
	{
		if (GameManager.Instance.playerBl.Match3.GameLevel > 0)
		{
			Complete();
		}
	}
}
