// Stand-in for the Unity engine's event system: the pointer data, the handler interfaces and the UI behaviour base.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public Vector2 pressPosition { get; set; }

        public Vector2 delta { get; set; }

        public float clickTime { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public bool IsDestroyed()
        {
            return this == null;
        }
    }

    /// <summary>
    /// The event system last enabled is the current one.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }

        public int pixelDragThreshold { get; set; } = 10;

        /// <summary>
        /// Nothing clears current here when this system is disabled or destroyed, whereas Unity
        /// stops treating a disabled event system as current.
        /// </summary>
        protected virtual void OnEnable()
        {
            current = this;
        }
    }
}
