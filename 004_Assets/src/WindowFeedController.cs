/*
 * Feeds one character from the player's Zoo, either by paying through the price button or with a
 * full feed after a rewarded ad. After feeding, if the character holds a reward, a
 * WindowGardenGatherInfo opens, and closing it takes the reward.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using JaltaBex.Client;
using JaltaBex.Shared.Bl.Characters;
using JaltaBex.Shared.Dto.Entity;

public class WindowFeedController : AnimWindowController
{
	[SerializeField] private PriceAmountObjectController _priceButton;

	private Character _character;

	private PricePack _price;


	/// <summary>
	/// The character is looked up in playerBl.Zoo by Id, so the Id must be in the player's
	/// collection; the price button calls Feed when pressed.
	/// </summary>
	public void Init(string characterId)
	{
		GameManager.Instance.staticStorage.Get<JaltaBex.Shared.StaticData.Character>(characterId);
		_character = GameManager.Instance.playerBl.Zoo[characterId];
		_priceButton.Init(_character.FeedPrice, Feed);
	}

	public void ShowAdClick()
	{
		GlobalsController.Instance.AppodealController.ShowRewardedVideoFeed(FeedDelay);
	}
	
	/// <summary>
	/// Both feed paths use the current game time and close the window after checking for a reward.
	/// </summary>
	private void Feed()
	{
		var time = GameManager.Instance.gameTimer.currentDateTime;
		_character.Feed(time, _price);
		CheckReward();
		Close(false);
	}

	private void CheckReward()
	{
		if (_character.HasReward)
		{
			WindowsStorage.ShowWindow<WindowGardenGatherInfo>().Init(_character.Reward, GetReward);
		}
	}

	/// <summary>
	/// Runs when the gather window closes; HasReward is checked again so the reward is taken only
	/// if it is still there.
	/// </summary>
	private void GetReward()
	{
		if (_character.HasReward)
		{
			_character.TakeReward();
		}
	}

	/// <summary>
	/// FeedFull is started 0.5 seconds later through Invoke by method name, so renaming FeedFull
	/// breaks this without a compile error.
	/// </summary>
	private void FeedDelay()
	{
		Invoke("FeedFull", 0.5f);
	}

	private void FeedFull()
	{
		var time = GameManager.Instance.gameTimer.currentDateTime;
		_character.Feed(time, feedPercent: 100);
		CheckReward();
		Close(false);
	}
}
