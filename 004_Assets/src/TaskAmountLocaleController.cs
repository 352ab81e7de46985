/*
 * Task counter that shows the target icon and the required amount with an x prefix, so 5 becomes
 * x5.
 */
using Math3Bridge.DataManagers;
using TMPro;

public class TaskAmountLocaleController : TaskAmountControllerBase
{
	public TextMeshProUGUI AmountTextField;

	public override void Init(TargetItemData data)
	{
        base.Init(data);
		AmountTextField.text = string.Format("x{0}", data.amount);
	}
}
