/*
 * Shows a hill's button overlay only while the hill is incomplete, hides it once the hill
 * completes, and toggles its button as the stage is entered and left. A click hides the button and
 * opens the upgrade window, whose callback shows the button again if the hill is still available.
 */
using System;

using UnityEngine;

public class AlleyHillButtonController : MonoBehaviour
{
	public GameObject button;

	private Hill _hill;

	private void Awake()
	{
		gameObject.SetActive(false);
		button.SetActive(false);
	}

	public void Init(Hill hill)
	{
		_hill = hill;

		SetHillComplete(_hill.BlHill.IsCompleted);

		if (!_hill.BlHill.IsCompleted)
		{
			_hill.BlHill.OnComplete += HillCompleteHandler;
		}
	}

	private void HillAvailableHandler(object sender, EventArgs eventArgs)
	{

	}

	private void WindowCallBack()
	{
		button.SetActive(_hill.BlHill.IsAvailable);
	}

	private void HillCompleteHandler(object sender, EventArgs eventArgs)
	{
		// Unsubscribes first, since the overlay stays hidden once the hill is completed.
		_hill.BlHill.OnComplete -= HillCompleteHandler;
		SetHillComplete(true);
	}

	private void SetHillComplete(bool value)
	{
		gameObject.SetActive(!value);
	}

	public void EnableStage()
	{
		button.SetActive(_hill.BlHill.IsAvailable);
	}

	public void DisableStage()
	{
		button.SetActive(false);
	}

	public void CharacterButtonClickHandler()
	{
		button.SetActive(false);

		WindowUpgradeSlotController window = WindowsStorage.ShowWindow<WindowUpgradeSlotController>();
		window.Init(_hill, WindowCallBack);
	}

	private void OnDestroy()
	{
		if (_hill != null)
		{
            _hill.BlHill.OnComplete -= HillCompleteHandler;
			_hill = null;
		}
	}
}
