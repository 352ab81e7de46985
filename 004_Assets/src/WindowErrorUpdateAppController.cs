/*
 * Popup whose OK button opens the app's store page through Application.OpenURL.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WindowErrorUpdateAppController : BaseWindowController
{
	public void OnClickOk()
	{
		Application.OpenURL("market://details?id=com.bravavex.system0219");
	}
	
	public override void Dispose()
	{
	}
}
