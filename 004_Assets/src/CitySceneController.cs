/*
 * Entry point of the city scene. Start prepares the match-3 controller and the tutorial, and each
 * gate opening may show a rate-us window depending on the match-3 level and a state saved in
 * PlayerPrefs. A tutorial that is not yet complete is skipped once the player has reached level
 * 39. The Tree methods hand scene changes to the global scene changer.
 */
using JaltaBex.Client;

using UnityEngine;

public class CitySceneController : SceneController
{
	private const string RateUsKey = "RateUsStatus";
	private const string RateUsLevelKey = "RateUsShowLevel";
	private const int StartM3LevelRateUs = 30;
	private const int PeriodM3LevelRateUs = 10;
	private const int SkipTutorialLevel = 39;

	public void TreeToMatch3()
	{
		GlobalsController.Instance.sceneChangerController.AlleyToMatch3();
	}

	public void TreeToAR()
	{
		GlobalsController.Instance.sceneChangerController.AlleyToAugment();
	}

	public void TreeToGarden()
	{
		GlobalsController.Instance.sceneChangerController.AlleyToGarden();
	}

	private void Start()
	{
		GlobalsController.Instance.Match3Controller.Init();
		// Subscribed before Initialize, so a notification raised during Initialize still arrives.
		TutorialController.OnInitialized += OnTutorialInitialized;
		TutorialController.Initialize();
		GateController.OpenGateEvent += GateControllerOnOpenGateEvent;
	}

	private void GateControllerOnOpenGateEvent()
	{
		CheckRateUs();
	}

	private void CheckRateUs()
	{
		int gameLevel = GameManager.Instance.Match3Controller.GameLevel;

		// The saved level, written by ShowWindowRateUs, blocks a second window at the same level.
		if (PlayerPrefs.HasKey(RateUsLevelKey) && PlayerPrefs.GetInt(RateUsLevelKey) == gameLevel)
		{
			return;
		}

		RateUsStates state = RateUsStates.None;

		if (PlayerPrefs.HasKey(RateUsKey))
		{
			state = (RateUsStates) PlayerPrefs.GetInt(RateUsKey);
		}

		switch (state)
		{
			case RateUsStates.None:
				if (gameLevel == StartM3LevelRateUs)
				{
					ShowWindowRateUs(gameLevel);
				}
				break;
			case RateUsStates.Later:
				// After Later, the window returns at levels that differ from 30 by a multiple of
				// 10, for example 40 and 50. Any other saved state shows nothing.
				if ((gameLevel - StartM3LevelRateUs) % PeriodM3LevelRateUs == 0)
				{
					ShowWindowRateUs(gameLevel);
				}
				break;
		}
	}

	private void ShowWindowRateUs(int match3Level)
	{
		PlayerPrefs.SetInt(RateUsLevelKey, match3Level);

		WindowRateUsController window = WindowsStorage.ShowWindow<WindowRateUsController>();
		window.Init(RateUsKey);
	}

	private void OnTutorialInitialized()
	{
		if (TutorialController.IsComplete)
		{
			return;
		}

		if (GameManager.Instance.Match3Controller.GameLevel < SkipTutorialLevel)
		{
			return;
		}

		TutorialController.Skip();
	}

	private void OnDestroy()
	{
		GateController.OpenGateEvent -= GateControllerOnOpenGateEvent;
		TutorialController.OnInitialized -= OnTutorialInitialized;
	}
}
