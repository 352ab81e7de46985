/*
 * Task counter that shows the done and required amounts in two texts, e.g. 3 and /5.
 */
using Math3Bridge.DataManagers;
using TMPro;
using UnityEngine;

public class TaskAmountProgressController : TaskAmountControllerBase
{
	public TextMeshProUGUI AmountTextField;
	public TextMeshProUGUI CompleteAmountTextField;
	public Material TextCompleteMaterial;

	public override void Init(TargetItemData data)
	{
		base.Init(data);

		CompleteAmountTextField.text = data.complete.ToString ();
		AmountTextField.text = "/" + data.amount.ToString ();

		// Once the done count reaches or passes the required amount, both texts switch to the
		// completion material.
		if(data.complete >= data.amount)
			SetTextCompleteMaterial();
	}

	private void SetTextCompleteMaterial()
	{
		CompleteAmountTextField.fontMaterial = TextCompleteMaterial;
		AmountTextField.fontMaterial = TextCompleteMaterial;
	}
}
