/*
 * The second start-window step. On initialization it completes if the match-3 level is already 2
 * or more; otherwise it becomes ready once TutorialStepBuildSlotFirstTime is complete. Afterwards,
 * a level change to 2 or more completes it, and that build step's completion event readies it.
 */
using JaltaBex.Client;
using UnityEngine.SceneManagement;

public class TutorialStepPreStartMatch3SecondTime : TutorialStep
{
	public TutorialStepPreStartMatch3SecondTime(bool isComplete) : base("TutorialStepPreStartMatch3SecondTime", isComplete, TutorialButtonTypes.OpenStartMatch3Window)
	{
	}

	protected override void Initialize()
	{
		base.Initialize();
		// Example: a player already at level 5 completes this step straight away, with no prompt.
		if (GameManager.Instance.playerBl.Match3.GameLevel >= 2)
		{
			Complete();
		}
		else if (TutorialController.IsStepComplete("TutorialStepBuildSlotFirstTime"))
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
		if (step.Id == "TutorialStepBuildSlotFirstTime")
		{
			Ready();
		}
	}

	private void OnMatch3LevelChange()
	{
		if (GameManager.Instance.playerBl.Match3.GameLevel >= 2)
		{
			Complete();
		}
	}
}
