using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//используется для двигания экрана вправо и накопления колесиков
public class ScreenDragScroller : MonoBehaviour, IEndDragHandler, IBeginDragHandler
{
    /// <summary>
    /// BackImage is tinted by OnChangeScroll as the view moves.
    /// </summary>
    public Image BackImage;
    public float Duration = 0.3f;

    public ScrollRect ScrollRect;

    // tolerance - насколько тянуть палцем что бы листнуть
    private float _tolerance = 50;
    private float _maxTolerance = 500;
    private float _maxTime = 0.3f;

    private float _startClickTime;

    private int _currentStateIndex;

    // количество парков, по дефолту 3
    private int ParkCount = 3;

    // значения состояний
    private readonly List<float> _statesValue = new List<float>();
    private Color _color1 = Color.blue;

    private Color _color2 = Color.green;

    private bool _inDrag;

    private Tweener _tweener;

    /// <summary>
    /// Builds evenly spaced normalized positions, one per park. For 3 parks the states are 0, 0.5
    /// and 1. With one park only state 0 exists and the loop never runs.
    /// </summary>
    public void Init(int parkCount)
    {
        ParkCount = parkCount;
        // Thresholds scale with screen width. At 1080 px a flick must move more than 67.5 px and
        // less than 540 px.
        _tolerance = Screen.width / 16f;
        _maxTolerance = Screen.width / 2f;

        // N parks have N−1 gaps between them, so the states below are 1/(N−1) apart.
        ParkCount--;

        _statesValue.Add(0);

        for (var i = 0; i < ParkCount; i++)
        {
            var state = 1f / ParkCount + _statesValue[i];
            _statesValue.Add(state);
        }
    }

    private void Update()
    {
    }

    //графический баг - если изменить цвет сразу после скролла а потом вернуть цвет, картинка не изменится
    public void OnChangeScroll()
    {
        // Blends from green at the left end to blue at the right. Both source alphas are 1, so the
        // resulting alpha is always 0.5.
        var color1 = _color1 * ScrollRect.horizontalNormalizedPosition;
        var color2 = _color2 * (1 - ScrollRect.horizontalNormalizedPosition);
        Debug.Log("DoChange");
        BackImage.color = (color1 + color2) / 2;
    }

    //ищем обьект до которого нужно проскролить для небольших движений
    private void ScrollToState()
    {
        // Picks the state nearest the current position, and ties keep the lower index. If no state
        // is closer than 1, index 0 is used.
        var index = 0;
        float delta = 1;
        for (var i = 0; i < _statesValue.Count; i++)
        {
            var x = Math.Abs(_statesValue[i] - ScrollRect.horizontalNormalizedPosition);
            if (x < delta)
            {
                delta = x;
                index = i;
            }
        }

        //так как мы нашли ближайший стейт для проскола, то скроолим до него
        SetScrollStateByIndex(index);
    }

    //скролс до конкретного состояния, по какой-то системе, с анимацией
    public void SetScrollStateByIndex(int indexState, bool isAnimated = true)
    {
        // Clamping makes an index like −1, after a right swipe on the first park, stop at the end.
        // The clamped value is stored, so the next swipe starts from a valid index.
        if (indexState < 0) indexState = 0;
        if (indexState > _statesValue.Count - 1) indexState = _statesValue.Count - 1;

        _currentStateIndex = indexState;

        var state = _statesValue[indexState];

        if (isAnimated)
        {
            _tweener = ScrollRect.DOHorizontalNormalizedPos(state, Duration).SetEase(Ease.OutQuad);
        }
        else
        {
            ScrollRect.horizontalNormalizedPosition = state;
        }
    }

    //событие отпускания пальца с экрана
    public void OnEndDrag(PointerEventData eventData)
    {
        //прошло время драга
        var dragTime = Time.realtimeSinceStartup - _startClickTime;

        //насколько мы протянули
        var dragElongation = Mathf.Abs(eventData.position.x - eventData.pressPosition.x);

        // A quick flick is longer than _tolerance, shorter than _maxTolerance and under _maxTime
        // seconds. Anything else snaps to the nearest park.
        if (dragElongation > _tolerance && dragElongation < _maxTolerance
                                        && dragTime < _maxTime) //'СМАХ'
        {
            Debug.Log("SwipeMove");
            // A finger moving right brings in the previous park, so the index goes down.
            if (eventData.position.x - eventData.pressPosition.x > 0)
            {
                //свайп вправо
                SetScrollStateByIndex(--_currentStateIndex);
            }
            else
            {
                //свайп влево
                SetScrollStateByIndex(++_currentStateIndex);
            }
        }
        else //'ПЕРЕТЯГИВАНИЕ'
        {
            ScrollToState();
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("object:");
        // Kill(true) completes the running tween, so the view jumps to its target before the new
        // drag begins.
        if (_tweener != null) _tweener.Kill(true);

        _startClickTime = eventData.clickTime;
    }
}
