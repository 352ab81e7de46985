using DG.Tweening;
using JaltaBex.Client;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WindowInfoController : AnimWindowController
{
	public TextMeshProUGUI DescText;
	
	/// <summary>
	/// Title and text come from locale keys formed as the id plus ".title" and ".desc".
	/// </summary>
	public void Init(string objectID)
	{
		SetTitleWindowText = LocaleManager.InstanceGetString($"{objectID}.title");
		DescText.text = LocaleManager.InstanceGetString($"{objectID}.desc");
	}
}
