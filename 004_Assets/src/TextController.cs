/*
 * Writes text between a fixed prefix and postfix; the int and float overloads route through the
 * virtual string overload, so subclass overrides of it apply.
 */
using TMPro;
using UnityEngine;

public class TextController : MonoBehaviour
{
	public TextMeshProUGUI _textField;

	public string prefix = "";

	public string postfix = "";

	public virtual void setText(string value)
	{
		_textField.text = prefix + value + postfix;
	}

	public virtual void setText(int value)
	{
		setText($"{value}");
	}
	
	public virtual void setText(float value)
	{
		setText(value.ToString("F"));
	}
}
