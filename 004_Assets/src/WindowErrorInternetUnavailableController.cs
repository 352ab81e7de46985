/*
 * Popup that closes on retry and then runs the retry action once; the action is cleared after it
 * runs.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WindowErrorInternetUnavailableController : BaseWindowController
{
	private Action _retryAction;

	public void Init(Action retryAction)
	{
		_retryAction = retryAction;
	}

	public void OnRetryClick()
	{
		Close();
		if (_retryAction!=null)
		{
			_retryAction();
			_retryAction = null;
		}
	}

	public override void Dispose()
	{
	}
}
