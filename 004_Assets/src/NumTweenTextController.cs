/*
 * Counts a TextMeshPro label up or down to a target with DOTween, showing it as value/max.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class NumTweenTextController : MonoBehaviour
{
    public TextMeshProUGUI TextField;
    public Ease ease = Ease.Linear;
    public float Duration = 0.5f;

    private int _value;
    private int _maxValue;
    private Tweener _valueTweener;
    public void setText(int value, int maxValue)
    {
        if (_valueTweener != null)
        {
            // Killing without completing leaves _value where it stopped, so the next tween starts
            // from the number shown. maxValue takes effect at once.
            _valueTweener.Kill(false);
        }

        _maxValue = maxValue;

        _valueTweener = DOTween.To(() => { return _value; }, x => { _value = x; }, value, Duration)
            .SetEase(ease)
            .OnUpdate(valueUpdateHandler);
    }

    private void valueUpdateHandler()
    {
        TextField.text = _value + "/" + _maxValue;
    }


    private void OnDestroy()
    {
        // Kills the tween so its update callback stops writing to the label once this object is
        // destroyed.
        if (_valueTweener != null)
        {
            _valueTweener.Kill(false);
            _valueTweener = null;
        }
    }

}
