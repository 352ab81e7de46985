/*
 * Shows a supplied message; its OK button calls Application.Quit, which ends a built player.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WindowErrorReloadAppController : BaseWindowController
{
	public TextMeshProUGUI messageTF;
	
	public void Init(string message)
	{
		messageTF.text = message;
	}
    
	public void OnClickOk()
	{
		Application.Quit();
	} 
	
	public override void Dispose()
	{
	}
}
