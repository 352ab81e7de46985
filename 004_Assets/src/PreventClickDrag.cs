/*
 * ScrollRect that passes the begin-drag, drag and end-drag events to the base only while
 * AllowToDrag is true, so a false value stops dragging from scrolling.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
// ReSharper disable once RedundantUsingDirective

public class PreventClickDrag : ScrollRect
{
    /// <summary>
    /// The flag is checked on each event, so turning it off mid-drag drops the remaining drag and
    /// end events.
    /// </summary>
    public bool AllowToDrag;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log(AllowToDrag + "InDrag");
        if (AllowToDrag)
            base.OnBeginDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (AllowToDrag)
            base.OnDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (AllowToDrag)
            base.OnEndDrag(eventData);
    }
}
