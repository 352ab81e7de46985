/*
 * The third start-window step. Initialization completes it when the match-3 level is 3 or more;
 * otherwise it becomes ready if TutorialStepBuildSlotSecondTime is complete. Later, reaching level
 * 3 completes it, and that build step's completion makes it ready.
 */
using JaltaBex.Client;
using UnityEngine.SceneManagement;

public class TutorialStepPreStartMatch3ThirdTime : TutorialStep
{
	public TutorialStepPreStartMatch3ThirdTime(bool isComplete) : base("TutorialStepPreStartMatch3ThirdTime", isComplete, TutorialButtonTypes.OpenStartMatch3Window)
	{
	}

	protected override void Initialize()
	{
		base.Initialize();
		if (GameManager.Instance.playerBl.Match3.GameLevel >= 3)
		{
			Complete();
		}
		else if (TutorialController.IsStepComplete("TutorialStepBuildSlotSecondTime"))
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

	/// <summary>
	/// This override does not call the base handler; it only clears Passed, so ready and complete
	/// states survive scene changes.
	/// </summary>
	protected override void OnSceneChange(Scene scene1, Scene scene)
	{
		IsPassed = false;
	}

	protected override void OnAnyStepCompleteCallback(TutorialStep step)
	{
		base.OnAnyStepCompleteCallback(step);
		if (step.Id == "TutorialStepBuildSlotSecondTime")
		{
			Ready();
		}
	}

	private void OnMatch3LevelChange()
	{
		if (GameManager.Instance.playerBl.Match3.GameLevel >= 3)
		{
			Complete();
		}
	}
}
