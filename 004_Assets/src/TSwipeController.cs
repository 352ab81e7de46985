using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

//контроллер для свайпов и кликов
public class TSwipeController : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    //действие на свайп
    public event Action<SwipeData> SwipeEvent = delegate { };

    public UnityEvent ClickEvent;

    //время для свайпа
    public float timeToSwipe = 0.5f;

    // количество точек на сантиметр
    private float DotsPerCentimeters;

    private float limitMin;
    private const float CentimetersPerInches = 2.54f;
    private bool _inDrag;

    private void Awake()
    {
        // Converts dpi to dots per centimetre, so limitMin is one millimetre. At 326 dpi that is
        // about 12.8 px. If Screen.dpi is 0, limitMin is 0 and any movement passes.
        DotsPerCentimeters = Screen.dpi / CentimetersPerInches;
        limitMin = DotsPerCentimeters / 10;
    }

    private bool CheckForSwipeCompletion(PointerEventData eventData)
    {
        // A timeToSwipe of zero or less turns the time limit off.
        if (timeToSwipe > 0 && Time.time - eventData.clickTime > timeToSwipe)
            return false;

        if (Vector2.Distance(eventData.pressPosition, eventData.position) < limitMin)
            return false;

        return true;
    }

    //протянули палец и начинаем драг
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Marks the drag so a click arriving during it is ignored. OnEndDrag chooses between swipe
        // and click instead.
        _inDrag = true;
    }

    //драг, пальца не отпустили
    public void OnDrag(PointerEventData eventData)
    {
    }

    //клик
    public void OnPointerClick(PointerEventData eventData)
    {
        //если есть драг, то клик не обрабатываем
        //если его нет - обрабатываем нажатие on click
        if (!_inDrag)
            ClickEvent.Invoke();
    }

    //закончен свайп
    public void OnEndDrag(PointerEventData eventData)
    {
        //если выполнено условие для свайпа то обрабатываем свайп
        if (CheckForSwipeCompletion(eventData))
        {
            var swipeData = new SwipeData(eventData);
            SwipeEvent(swipeData);
        }
        //если нет - то обрабатываем клик
        else
        {
            // A drag that is too slow or shorter than limitMin still counts as a click.
            ClickEvent.Invoke();
        }

        // Cleared last, so later clicks are handled again.
        _inDrag = false;
    }
}
