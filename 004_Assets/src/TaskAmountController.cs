/*
 * Task counter that shows the target's icon and its required amount as plain text.
 */
using Math3Bridge.DataManagers;
using TMPro;

public class TaskAmountController : TaskAmountControllerBase
{
	public TextMeshProUGUI AmountTextField;

	public override void Init(TargetItemData data)
	{
		base.Init(data);
		AmountTextField.text = data.amount.ToString ();
	}
}
