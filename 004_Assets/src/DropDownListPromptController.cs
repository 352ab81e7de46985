/*
 * Any change of the dropdown value shows the main label and hides the prompt label; nothing here
 * shows the prompt again.
 */
using TMPro;
using UnityEngine;

public class DropDownListPromptController : MonoBehaviour
{
	public TextMeshProUGUI Label;

	public TextMeshProUGUI PromptLabel;

	public TMP_Dropdown DropList;

	private void Start()
	{
		DropList.onValueChanged.AddListener(delegate
		{
			myDropdownValueChangedHandler(DropList);
		});
	}

	private void myDropdownValueChangedHandler(TMP_Dropdown target)
	{
		Label.gameObject.SetActive(true);
		PromptLabel.gameObject.SetActive(false);
	}
}
