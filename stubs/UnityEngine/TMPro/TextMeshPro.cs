// Stand-in for the TextMesh Pro plug-in: text, input field and dropdown, holding what is set on them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string _text = "";
        [SerializeField] private float _fontSize = 36;
        [SerializeField] private Material _fontMaterial;

        public virtual string text { get => _text; set => _text = value; }

        public virtual Material fontMaterial { get => _fontMaterial; set => _fontMaterial = value; }

        public float fontSize { get => _fontSize; set => _fontSize = value; }

        public int maxVisibleCharacters { get; set; } = 99999;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        [SerializeField] private string _text = "";

        /// <summary>
        /// Only stores the value; TextMesh Pro's input field also raises onValueChanged when its
        /// text changes.
        /// </summary>
        public string text { get => _text; set => _text = value; }
    }

    /// <summary>
    /// The caption shows the chosen option's text; choosing another reports it through
    /// onValueChanged.
    /// </summary>
    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        [System.Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private TMP_Text _captionText;
        private int _value;

        public List<OptionData> options { get; } = new List<OptionData>();

        public DropdownEvent onValueChanged { get; } = new DropdownEvent();

        public TMP_Text captionText => _captionText;

        public int value
        {
            get => _value;
            set
            {
                var chosen = options.Count == 0 ? 0 : System.Math.Max(0, System.Math.Min(value, options.Count - 1));
                if (chosen == _value)
                    return;
                _value = chosen;
                RefreshShownValue();
                onValueChanged.Invoke(_value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            _value = 0;
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (_captionText != null)
                _captionText.text = _value < options.Count ? options[_value].text : "";
        }

        /// <summary>
        /// Opens the list on screen; there is no screen here.
        /// </summary>
        public void Show()
        {
        }

        /// <summary>
        /// Does nothing here; in TextMesh Pro it closes the open option list.
        /// </summary>
        public void Hide()
        {
        }
    }
}
