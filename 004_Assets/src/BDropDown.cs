/*
 * TMP dropdown whose Select override does nothing, leaving selection state unchanged.
 */
using TMPro;

public class BDropDown : TMP_Dropdown
{
	public override void Select()
	{
	}
}
