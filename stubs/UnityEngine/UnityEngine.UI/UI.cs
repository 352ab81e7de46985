// Stand-in for the Unity engine's UI: graphics, buttons, toggles, scroll views and layout, holding what is set on them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color _color = Color.white;
        [SerializeField] private Material _material;

        public virtual Color color { get => _color; set => _color = value; }

        public virtual Material material { get => _material; set => _material = value; }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite _sprite;

        public Sprite sprite { get => _sprite; set => _sprite = value; }

        /// <summary>
        /// Any value is kept here; Unity clamps fillAmount to the range 0 to 1.
        /// </summary>
        public float fillAmount { get; set; } = 1;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string _text = "";

        /// <summary>
        /// Null is kept as it is here; Unity's Text stores an empty string instead.
        /// </summary>
        public virtual string text { get => _text; set => _text = value; }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool _interactable = true;

        public bool interactable { get => _interactable; set => _interactable = value; }

        /// <summary>
        /// Does nothing here; Unity makes this the event system's selected object.
        /// </summary>
        public virtual void Select()
        {
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => _onClick;
    }

    /// <summary>
    /// Turning a toggle on turns the others of its group off; every change of isOn is reported
    /// through onValueChanged.
    /// </summary>
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool _isOn;
        [SerializeField] private ToggleGroup _group;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get => _group;
            set
            {
                _group?.toggles.Remove(this);
                _group = value;
                _group?.toggles.Add(this);
                if (_isOn)
                    _group?.TurnedOn(this);
            }
        }

        /// <summary>
        /// Here a group never stops its last toggle that is on from turning off; Unity keeps it on
        /// unless the group allows switching off.
        /// </summary>
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (value == _isOn)
                    return;
                _isOn = value;
                if (value)
                    _group?.TurnedOn(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        internal void TurnedOn(Toggle toggle)
        {
            foreach (var other in toggles.Where(x => x != toggle).ToList())
                other.isOn = false;
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return toggles.Where(x => x.isOn);
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private RectTransform _content;
        [SerializeField] private bool _horizontal = true;

        public RectTransform content { get => _content; set => _content = value; }

        public bool horizontal { get => _horizontal; set => _horizontal = value; }

        public float horizontalNormalizedPosition { get; set; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public TextAnchor childAlignment { get; set; }
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
    }

    public class Dropdown : Selectable
    {
    }
}
