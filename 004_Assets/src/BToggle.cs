/*
 * Unity toggle whose Select override does nothing, leaving selection state unchanged.
 */
using UnityEngine.UI;

public class BToggle : Toggle
{
	public override void Select()
	{
	}
}
