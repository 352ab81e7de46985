/*
 * The fourth start-window step. On initialization it completes at once if the match-3 level is
 * already 4 or more; otherwise it becomes ready if TutorialStepBuildSlotThirdTime is complete.
 * Later it completes when the level reaches 4, and it becomes ready when that build step
 * completes.
 */
using JaltaBex.Client;
using UnityEngine.SceneManagement;

public class TutorialStepPreStartMatch3FourthTime : TutorialStep
{
	public TutorialStepPreStartMatch3FourthTime(bool isComplete) : base("TutorialStepPreStartMatch3FourthTime", isComplete, TutorialButtonTypes.OpenStartMatch3Window)
	{
	}

	protected override void Initialize()
	{
		base.Initialize();
		// Example: at level 3 the step does not complete, and becomes ready only if the build step
		// is already complete.
		if (GameManager.Instance.playerBl.Match3.GameLevel >= 4)
		{
			Complete();
		}
		else if (TutorialController.IsStepComplete("TutorialStepBuildSlotThirdTime"))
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

	protected override void OnSceneChange(Scene scene1, Scene scene)
	{
		IsPassed = false;
	}

	protected override void OnAnyStepCompleteCallback(TutorialStep step)
	{
		base.OnAnyStepCompleteCallback(step);
		if (step.Id == "TutorialStepBuildSlotThirdTime")
		{
			Ready();
		}
	}

	private void OnMatch3LevelChange()
	{
		if (GameManager.Instance.playerBl.Match3.GameLevel >= 4)
		{
			Complete();
		}
	}
}
