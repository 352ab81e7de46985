/*
 * Error popup that shows a fixed English message chosen by an ErrorText value and runs an optional
 * callback when OK is pressed.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WindowErrorController : BaseWindowController
{
	private Action _closeAction;

	public TextMeshProUGUI descTF;
	public enum ErrorText
	{
		Unknown,
		InternetProblem,
		ServerUnavailable,
		SignProblem,
		BindProblem,
		SocialSdkProblem
	};

	/// <summary>
	/// A value not handled below leaves descTF showing its previous text.
	/// </summary>
	public void Init(ErrorText errorText, Action closeAction = null)
	{
		if (errorText == ErrorText.InternetProblem)
		{
			descTF.text = "Internet connection problem";
		}
		else if (errorText == ErrorText.ServerUnavailable)
		{
            descTF.text = "The server is currently unavailable";
		}
		else if (errorText == ErrorText.SocialSdkProblem)
		{
			descTF.text = "Social SDK problem";
		}
		else if (errorText == ErrorText.SignProblem)
		{
			descTF.text = "Sign In problem";
		}
		else if (errorText == ErrorText.BindProblem)
		{
			descTF.text = "Bind problem";
		}
		else if (errorText == ErrorText.Unknown)
		{
			descTF.text = "Unknown error";    
		}

		_closeAction = closeAction;
	}
    

	/// <summary>
	/// The window closes before the callback runs. The callback is then cleared, so it runs at most
	/// once per Init.
	/// </summary>
	public void OnClickOk()
	{
		Close();
		if (_closeAction != null)
		{
			_closeAction();
			_closeAction = null;
		}
	}

	public override void Dispose()
	{
	}
}
