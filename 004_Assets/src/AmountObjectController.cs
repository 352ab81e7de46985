/*
 * Shows one amount object as an icon and a whole-number count, and lets callers swap or read the
 * count text's font material.
 */
using JaltaBex.Shared.Dto.Entity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AmountObjectController : MonoBehaviour
{
	[SerializeField] private Image _iconImage;

	[SerializeField] private TextMeshProUGUI _amountTextField;

	public void Init(AmountObject data)
	{
		// The int cast shows a fractional amount without its fraction, so 2.9 reads as 2.
		_amountTextField.text = ((int) data.Amount).ToString();
		SpriteLoader.SetSprite(data.ObjectId, _iconImage, "common/icons/objectsicons");
	}

	public void SetTextMaterialByPath(string materialPath)
	{
		_amountTextField.fontMaterial = Resources.Load<Material>(materialPath);
	}

	public void SetTextMaterial(Material material)
	{
		_amountTextField.fontMaterial = material;
	}

	public Material GetTextMaterial()
	{
		return _amountTextField.fontMaterial;
	}
}
