/*
 * Wraps a Unity GameObject as a display-list node: children are child transforms, and x, y and
 * active read and write the transform and the object directly. Unity's pointer callbacks are
 * turned into named events and passed to listeners registered per event name. A click also checks
 * the time of the previous click to raise a double click. A drag raises down, move and up, and it
 * moves the object only when dragEnabled is set. dispose clears the listeners and destroys the
 * GameObject once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Match3.Scripts.Events;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Match3.Scripts.Utilities
{
    /// <summary>
    /// A display-list node over the transform tree: children are child transforms, x and y are the
    /// local position, and pointer input is dispatched as named events to the listeners.
    /// </summary>
    public class DisplayObject : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public const string POINT_DOWN = PointerEvent.POINT_DOWN;
        public const string POINT_UP = PointerEvent.POINT_UP;
        public const string POINT_MOVE = PointerEvent.POINT_MOVE;
        public const string POINT_CLICK = PointerEvent.POINT_CLICK;
        /// <summary>
        /// Unlike the other four names, this one is not taken from PointerEvent.
        /// </summary>
        public const string POINT_DOUBLE_CLICK = "PointDoubleClick";

        /// <summary>
        /// The limit is in seconds and is compared with differences of Time.time.
        /// </summary>
        private const float DoubleClickTime = 0.3f;

        /// <summary>
        /// Handlers are kept per event name, and addEventListener keeps each handler at most once
        /// per name.
        /// </summary>
        private readonly Dictionary<string, List<Action<string, DisplayObject, PointerEventData>>> _listeners =
            new Dictionary<string, List<Action<string, DisplayObject, PointerEventData>>>();

        /// <summary>
        /// Starting at float.MinValue makes the gap to any real time huge, so the first click can
        /// never count as a double.
        /// </summary>
        private float _lastClickTime = float.MinValue;
        /// <summary>
        /// This is the gap between the object and the press point, so the grabbed spot stays under
        /// the pointer. For example, with the object at (100,50) and the press at (90,40), the
        /// offset is (10,10), and a pointer at (200,100) places the object at (210,110).
        /// </summary>
        private Vector2 _dragOffset;

        public bool alert;
        public bool mouseEnabled;
        /// <summary>
        /// When this is false, dragging still sends move events but does not move the object.
        /// </summary>
        public bool dragEnabled;

        public bool disposed { get; private set; }

        public virtual void Awake()
        {
        }

        /// <summary>
        /// Destroys the object; calling it again does nothing.
        /// </summary>
        public virtual void dispose()
        {
            // The flag stops a second call from clearing and destroying again. Unity's Destroy
            // only takes effect at the end of the frame, so the object is still there until then.
            if (disposed)
                return;
            disposed = true;
            _listeners.Clear();
            Destroy(gameObject);
        }

        /// <summary>
        /// This is null for an object at the root of the scene.
        /// </summary>
        public GameObject parent => transform.parent?.gameObject;

        /// <summary>
        /// It is a double over a float position, so extra precision is lost when written. Setting x
        /// keeps y and z as they were.
        /// </summary>
        public double x
        {
            get { return transform.localPosition.x; }
            set { transform.localPosition = new Vector3((float) value, transform.localPosition.y, transform.localPosition.z); }
        }

        public double y
        {
            get { return transform.localPosition.y; }
            set { transform.localPosition = new Vector3(transform.localPosition.x, (float) value, transform.localPosition.z); }
        }

        public bool active
        {
            // activeSelf is used, so this stays true even while a parent is inactive.
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        public int numChildren => transform.childCount;

        /// <summary>
        /// Keeps the child's local position under this object.
        /// </summary>
        public void addChild(DisplayObject child)
        {
            // A null child is ignored. Because local position is kept, the child's place in the
            // world moves with this parent.
            if (child != null)
                child.transform.SetParent(transform, false);
        }

        /// <summary>
        /// Takes the child out of this object without destroying it; it is kept out of sight until
        /// something adds it again.
        /// </summary>
        public void removeChild(DisplayObject child)
        {
            // Nothing happens unless the child is a direct child of this object. A removed child
            // is parked under the cache container, not destroyed.
            if (child != null && child.transform.parent == transform)
                child.transform.SetParent(GraphicCache.cacheContainer, false);
        }

        public void removeAllChildren()
        {
            // Children with a DisplayObject are disposed, which also clears their listeners, and
            // the others are destroyed. Destroy is deferred, so looping over the transform stays
            // valid while this runs.
            foreach (Transform child in transform)
            {
                var displayObject = child.GetComponent<DisplayObject>();
                if (displayObject != null)
                    displayObject.dispose();
                else
                    Destroy(child.gameObject);
            }
        }

        public void addEventListener(string type, Action<string, DisplayObject, PointerEventData> handler)
        {
            if (!_listeners.TryGetValue(type, out var handlers))
                _listeners[type] = handlers = new List<Action<string, DisplayObject, PointerEventData>>();
            // Adding the same handler again does nothing, so a single removeEventListener call
            // fully removes it.
            if (!handlers.Contains(handler))
                handlers.Add(handler);
        }

        public void removeEventListener(string type, Action<string, DisplayObject, PointerEventData> handler)
        {
            // An unknown name or handler leaves the listeners as they were.
            if (_listeners.TryGetValue(type, out var handlers))
                handlers.Remove(handler);
        }

        /// <summary>
        /// Listeners may add or remove listeners while they run.
        /// </summary>
        private void dispatchEvent(string type, PointerEventData data)
        {
            if (_listeners.TryGetValue(type, out var handlers))
            {
                // ToList takes a snapshot, so a handler added during the dispatch first runs on
                // the next event, and a handler removed during it still runs this time.
                foreach (var handler in handlers.ToList())
                    handler(type, this, data);
            }
        }

        /// <summary>
        /// A second click soon after the first is also a double click.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // The click is sent first every time, even when it is the second click of a double.
            dispatchEvent(POINT_CLICK, eventData);
            // For example, clicks at 10.0 and 10.25 are 0.25 s apart, which is no more than 0.3,
            // so the second one is a double and the time is reset. A third click at 10.4 then
            // starts over. A triple click therefore gives one double click.
            if (Time.time - _lastClickTime <= DoubleClickTime)
            {
                _lastClickTime = float.MinValue;
                dispatchEvent(POINT_DOUBLE_CLICK, eventData);
            }
            else
            {
                _lastClickTime = Time.time;
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // The offset uses the press position, not the current one, so the movement made before
            // the drag began is not lost.
            _dragOffset = (Vector2) transform.position - eventData.pressPosition;
            // POINT_DOWN is only sent when a drag begins, so a plain click raises neither
            // POINT_DOWN nor POINT_UP.
            dispatchEvent(POINT_DOWN, eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            // The object moves before the event is sent, so listeners see the new position.
            if (dragEnabled)
                transform.position = eventData.position + _dragOffset;
            dispatchEvent(POINT_MOVE, eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // POINT_UP comes only when a drag ends and always follows the POINT_DOWN of
            // OnBeginDrag.
            dispatchEvent(POINT_UP, eventData);
        }
    }
}
