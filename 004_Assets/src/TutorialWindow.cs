/*
 * Drives the tutorial overlay for one step at a time. Show first clears the previous step's state
 * and marks the new step as showing. It then raises every registered button whose type the step
 * unblocks and hooks the target button's clicks. A coroutine started 0.3 s later places the arrow
 * over the button and checks whether the button sits in the upper half of the screen. That result
 * picks the shadow and the dialog panel's side, and the coroutine then fills the dialogs. Button
 * clicks are forwarded through OnButtonClick and window clicks through OnWindowClick. Clear undoes
 * rendering and click hooks, and Close also hides the window.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialWindow : MonoBehaviour
{
    public TutorialStep Step { get; private set; }
    public TutorialButton Button { get; private set; }

    public TutorialButtonClickHandler OnButtonClick;
    public TutorialEmptyButtonClickHandler OnWindowClick;

    [SerializeField]
    private GameObject _window;

    [SerializeField]
    private RectTransform _arrowContainer;
    [SerializeField]
    private DialoguesPanel _dialogPanel;
    [SerializeField]
    private GameObject _shadowTop;
    [SerializeField]
    private GameObject _shadowBottom;
    [SerializeField]
    private GameObject _tapToContinueText;


    private RectTransform _dialogPanelRectTransform;
    private VerticalLayoutGroup _dialogPanelMessagesLayout;
    private bool _isButtonAtTheTop;
    private readonly List<TutorialButton> _unblockedButtons = new List<TutorialButton>();
    private readonly List<TutorialButton> _additionalButtons = new List<TutorialButton>();
    private Coroutine _showArrowCoroutine;
    private RectTransform _rectTransform;

    public void Show(TutorialStep step, TutorialButton button)
    {
        Clear();
        
        Step = step;
        Step.Show();
        Button = button;
        _window.SetActive(true);

        // The search runs over all registered buttons, so every button of each listed type is
        // raised, not just the first.
        foreach (var type in Step.UnblockButtonTypes)
        foreach (var btn in TutorialController.RegisteredButtons.Where(btn => btn.Type == type))
            UnblockButton(btn);

        if (Button != null)
        {
            // For an Empty or None target, Show returns here: no click hook, no arrow, and no
            // shadow or dialog setup for this step.
            if (Button.Type == TutorialButtonTypes.Empty || Button.Type == TutorialButtonTypes.None)
                return;

            Button.RenderUp();
            Button.OnClick += OnTutorialButtonClick;
        }

        // Clear stops this coroutine if Show or Close runs again before it finishes.
        _showArrowCoroutine = StartCoroutine(InitInternal());
    }

    public void AddAdditionalButton(TutorialButton button)
    {
        // Repeated adds are ignored, so the click handler is attached only once per button.
        if (_additionalButtons.Contains(button)) return;
        
        button.RenderUp();
        button.OnClick += OnTutorialButtonClick;
        
        _additionalButtons.Add(button);
    }

    public void UnblockButton(TutorialButton button)
    {
        if (_unblockedButtons.Contains(button)) return;

        button.RenderUp();
        _unblockedButtons.Add(button);
    }

    public void Close()
    {
        Clear();
        _window.SetActive(false);
    }

    public void ClickOnWindow()
    {
        OnWindowClick?.Invoke();
    }

    private void Awake()
    {
        _dialogPanelRectTransform = _dialogPanel.GetComponent<RectTransform>();
        _dialogPanelMessagesLayout = _dialogPanel.GetComponent<VerticalLayoutGroup>();
        _rectTransform = GetComponent<RectTransform>();
    }

    private IEnumerator InitInternal()
    {
        // The arrow grows from the zero scale set in Clear to full size over 0.3 s.
        yield return new WaitForSeconds(0.3f);

        _arrowContainer.DOScale(Vector3.one, 0.3f);

        CheckButtonPosition();

        // Without these components only the arrow is positioned.
        if (_dialogPanelRectTransform == null || _dialogPanelMessagesLayout == null)
            yield break;

        var hasDialogs = Step.StaticStep != null && Step.StaticStep.Dialogs.Count > 0;

        // Each shadow is gated by its own ForceOffShadow flag; the shadow sits opposite the button so
        // the dialog does not cover it.
        var showShadowTop = !_isButtonAtTheTop && hasDialogs && !Step.ForceOffShadowOnTop;
        var showShadowBottom = _isButtonAtTheTop && hasDialogs && !Step.ForceOffShadowOnBottom;
        
        _shadowTop.SetActive(showShadowTop);
        _shadowBottom.SetActive(showShadowBottom);
        _tapToContinueText.SetActive(Step.ShowTapToContinueText);

        // With the button in the upper half, the panel's minimum anchor and pivot move to its
        // bottom edge and messages align to the bottom; otherwise both go to the top edge.
        if (_isButtonAtTheTop)
        {
            _dialogPanelRectTransform.anchorMin = new Vector2(0.5f, 0);
            _dialogPanelRectTransform.pivot     = new Vector2(0.5f, 0);
            _dialogPanelMessagesLayout.childAlignment = TextAnchor.LowerCenter;
        }
        else
        {
            _dialogPanelRectTransform.anchorMin = new Vector2(0.5f, 1);
            _dialogPanelRectTransform.pivot     = new Vector2(0.5f, 1);
            _dialogPanelMessagesLayout.childAlignment = TextAnchor.UpperCenter;
        }

        _dialogPanelRectTransform.anchoredPosition = Vector2.zero;
        // The panel receives null dialogs when the step has no static scene.
        _dialogPanel.Init(Step.StaticStep != null ? Step.StaticStep.Dialogs : null, TutorialController.RendererSortingData);
    }

    private void OnTutorialButtonClick(TutorialButton button)
    {
        OnButtonClick?.Invoke(button);
    }

    private void CheckButtonPosition()
    {
        if (Button == null)
            return;

        var screenPosition = Camera.main.WorldToScreenPoint(Button.transform.position);

        // The button's screen pixels are normalized to 0..1 and scaled to this window's rect size.
        // For example, y=1500 on a 2000-pixel-high screen gives 0.75, which is 1440 in a 1920-high
        // rect, above 960, so the button counts as at the top.
        var normalizedY = screenPosition.y / Camera.main.pixelHeight;
        var normalizedX = screenPosition.x / Camera.main.pixelWidth;

        var uiPosition = new Vector3(normalizedX * _rectTransform.sizeDelta.x, normalizedY * _rectTransform.sizeDelta.y);
        
        _isButtonAtTheTop = uiPosition.y > _rectTransform.sizeDelta.y / 2;

        _arrowContainer.gameObject.SetActive(true);
        // The arrow position is the projected point plus the button's own offset plus the step's
        // ButtonOffset.
        _arrowContainer.anchoredPosition = uiPosition + Button.Offset + Step.ButtonOffset;
        _arrowContainer.localEulerAngles = Button.Rotation;
    }

    private void Clear()
    {
        _shadowTop.SetActive(false);
        _shadowBottom.SetActive(false);
        _tapToContinueText.SetActive(false);
        _dialogPanel.Init(null, null);

        if (_showArrowCoroutine != null)
            StopCoroutine(_showArrowCoroutine);

        // Unblocked and additional buttons are rendered down; additional buttons also lose the
        // click handler.
        foreach (var btn in _unblockedButtons) btn.RenderDown();
        // Additional buttons are rendered down and lose the forwarding handler.
        foreach (var btn in _additionalButtons) btn.RenderDown(); _additionalButtons.ForEach(button => button.OnClick -= OnTutorialButtonClick);
        _unblockedButtons.Clear();
        _additionalButtons.Clear();
        
        _arrowContainer.localScale = Vector3.zero;
        _arrowContainer.gameObject.SetActive(false);

        // Clear runs before Show reassigns Button, so this releases the previous target button.
        if (Button == null)
            return;

        Button.RenderDown();
        Button.OnClick -= OnTutorialButtonClick;
    }
}
