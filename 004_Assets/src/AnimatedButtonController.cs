/*
 * On each click, scales the RectTransform up by a tenth over 0.1 seconds, then back to the scale
 * recorded in Start.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class AnimatedButtonController : MonoBehaviour, IPointerClickHandler
{
	private const float TimeDuration = 0.1f;

	private Tweener _tweener;

	private Vector3 _startScale;

	private RectTransform _rectTransform;

	private void Start()
	{
		_rectTransform = GetComponent<RectTransform>();
		_startScale = _rectTransform.localScale;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (_tweener != null)
		{
			// Finishing the earlier grow tween jumps it to its end and runs its OnComplete before
			// the new one starts.
			_tweener.Complete();
		}

		_tweener = _rectTransform.DOScale(_rectTransform.localScale * 1.1f, TimeDuration)
			.OnComplete(() => { _rectTransform.DOScale(_startScale, TimeDuration); });
	}
}
