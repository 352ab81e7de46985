/*
 * Counts the shown number toward each new int with DOTween, taking the duration from durationCurve
 * at the size of the change; non-int text is shown as is and SetTextForce jumps at once.
 */
using DG.Tweening;
using UnityEngine;

public class NumericTweenTextController : TextController
{
	public Ease ease = Ease.Linear;

	public AnimationCurve durationCurve;

	private int _value;

	private float _duration;

	private Tweener _valueTweener;

	public override void setText(string value)
	{
		int result = -1;
		if (int.TryParse(value, out result))
		{
			setText(result);
			return;
		}

		base.setText(value);
	}

	public void SetTextForce(int value)
	{
		// A running count is stopped, so it does not overwrite the forced value.
		if (_valueTweener != null)
		{
			_valueTweener.Kill(false);
		}
		_value = value;
		base.setText(value.ToString());
	}

	public override void setText(int value)
	{
		if (_valueTweener != null)
		{
			_valueTweener.Kill(false);
		}

		// Example: counting from 100 to 250 gives a delta of 150, so the tween lasts
		// durationCurve.Evaluate(150) seconds; a stopped count restarts from its current midway
		// value.
		var valueDelta = Mathf.Abs(value - _value);
		var duration = durationCurve.Evaluate(valueDelta);
		_valueTweener = DOTween.To(() => _value, delegate(int x) { _value = x; }, value, duration).SetEase(ease)
			.OnUpdate(valueUpdateHandler);
	}

	private void valueUpdateHandler()
	{
		_textField.text = prefix + _value + postfix;
	}

	private void OnDestroy()
	{
		if (_valueTweener != null)
		{
			_valueTweener.Kill();
			_valueTweener = null;
		}
	}
}
