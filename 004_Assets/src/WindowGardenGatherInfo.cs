/*
 * Reward popup that shows an ObjectPack. Closing animates it out, runs the optional completion
 * handler and plays the collect sound.
 */
using System;
using JaltaBex.Shared.Dto.Entity;
using UnityEngine;
using Action = System.Action;

public class WindowGardenGatherInfo : AnimWindowController
{
	[SerializeField] private RewardsController _rewardsController;

	private Action _completeHandler;

	public void Init(ObjectPack reward, Action completeHandler = null)
	{
		_rewardsController.Init(reward);
		_completeHandler = completeHandler;
	}

	/// <summary>
	/// The handler is not cleared, so each call to Close runs it again.
	/// </summary>
	public override void Close()
	{
		base.Close(false);
		
		if (_completeHandler != null)
		{
			_completeHandler();
		}

		SoundManager.PlaySound("collect_element");
	}
}
