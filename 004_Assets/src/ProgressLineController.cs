using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A progress bar: the fill of its image, from 0 to 1.
/// </summary>
public class ProgressLineController : MonoBehaviour
{
    [SerializeField] private Image _fill;

    public void setPercValue(float value)
    {
        setPercValue(value, false);
    }

    /// <summary>
    /// With animate the fill moves there over a quarter of a second.
    /// </summary>
    public void setPercValue(float value, bool animate)
    {
        value = Mathf.Clamp01(value);
        _fill.DOKill();
        if (animate)
            _fill.DOFillAmount(value, 0.25f);
        else
            _fill.fillAmount = value;
    }
}
