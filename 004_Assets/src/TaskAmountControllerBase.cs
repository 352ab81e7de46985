/*
 * Base for task counters: Init copies the sprite from the Image on the target's icon object onto
 * IconImage.
 */
using Math3Bridge.DataManagers;
using UnityEngine;
using UnityEngine.UI;

public abstract class TaskAmountControllerBase : MonoBehaviour
{
	public Image IconImage;

	public virtual void Init(TargetItemData data)
	{
		IconImage.sprite = data.getTargetIcon ().GetComponent<Image> ().sprite;
	}
}
