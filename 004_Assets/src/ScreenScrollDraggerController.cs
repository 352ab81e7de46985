/*
 * Turns drags on the listed draggers into scroller moves. While dragging it nudges the scroller by
 * the drag speed, and on release it lets the scroller snap to a nearby stage.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

public class ScreenScrollDraggerController : MonoBehaviour
{
	public ScrollTweenController scrollTweenCity;
	public float                 maxDragDelta = 20;
	public float                 maxSpeed     = 2;
	public float                 minSpeed     = 0.1f;
	public List<DraggerController> draggers;

	private Vector2 _currentDragDelta;
	private Vector2 _currentDragSpeed;
	private float   _beginDragTime;
	private float   _dragTime;

	private void OnEnable()
	{
		foreach (var v in draggers)
		{
			v.onBeginDrag += OnBeginDrag;
			v.onDrag      += OnDrag;
			v.onEndDrag   += OnEndDrag;
		}
	}

	private void OnDisable()
	{
		foreach (var dragger in draggers)
		{
			dragger.onBeginDrag -= OnBeginDrag;
			dragger.onDrag      -= OnDrag;
			dragger.onEndDrag   -= OnEndDrag;
		}
	}

	public void OnBeginDrag(PointerEventData data)
	{
		_beginDragTime = data.clickTime;
		_dragTime      = _beginDragTime;
	}

	public void OnDrag(PointerEventData data)
	{
		float deltaTime = Time.realtimeSinceStartup - _dragTime;

		_dragTime            = Time.realtimeSinceStartup;

		_currentDragDelta = data.delta;
		// Speed in screen heights per second, doubled. A 54-pixel move on a 1080-pixel screen in
		// 0.05 s gives 2, which moves the scroller 0.04 stages below.
		_currentDragSpeed = data.delta / Screen.height / deltaTime * 2;

		if (_currentDragSpeed.magnitude > 0.2f)
		{
			scrollTweenCity.MoveDeltaY(_currentDragSpeed.y * 0.02f);
		}
	}

	public void OnEndDrag(PointerEventData data)
	{
		// The last delta divided by 4 must exceed 1 vertically, meaning more than 4 pixels, for
		// the scroller to advance a whole stage.
		scrollTweenCity.MoveToNearStateBySpeed(data.delta / 4f);
	}
}
