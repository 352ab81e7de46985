/*
 * Runs the tutorial as a singleton. Initialize loads saved progress, builds a TutorialStepManager
 * from it and subscribes to its step events. A ready step is paired with a registered
 * TutorialButton of the same type and shown in one shared TutorialWindow, and passing or
 * completing a step closes that window. Completion is written back into the loaded data and saved.
 * Buttons enabled later are checked against steps that are already ready.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TutorialController : Singleton<TutorialController>
{
    public static RendererSortingData RendererSortingData = new RendererSortingData(2, "Tutorial");

    public static event TutorialStepHandler OnStepPassed;
    public static event TutorialStepHandler OnStepComplete;
    public static event TutorialButtonClickHandler OnButtonClick;
    public static event TutorialEmptyButtonClickHandler OnWindowClick;
    public static event TutorialEmptyHandler OnInitialized;
    public static event TutorialShowHandler OnShow;
    public static event TutorialEmptyHandler OnClose;

    public static bool IsInitialized
    {
        get { return Instance._isInitialized; }
    }

    public static bool IsStarted
    {
        get
        {
            if (IsInitialized)
            {
                return Instance._stepManager.Steps.Any(step => step.IsPassed || step.IsComplete);
            }
            return false;
        }
    }

    public static bool IsComplete
    {
        get
        {
            if (IsInitialized)
            {
                // Enumerable.All is true for an empty sequence, so a manager with no steps counts
                // as complete.
                return Instance._stepManager.Steps.All(step => step.IsComplete);
            }
            return false;
        }
    }

    public static bool IsShowing
    {
        get { return Instance._isShowing; }
    }

    public static List<TutorialButton> RegisteredButtons
    {
        get
        {
            return Instance._buttons;
        }
    }

    public static TutorialButtonTypes? CurrentStepButtonType
    {
        get { return Instance._currentStepButtonType; }
    }

    private readonly List<TutorialButton> _buttons = new List<TutorialButton>();
    private TutorialWindow _window;
    private TutorialStorage _storage;
    private TutorialStepManager _stepManager;
    private TutorialData _data;
    private bool _isInitialized = false;
    private bool _isShowing;
    private TutorialButtonTypes? _currentStepButtonType;

    public static void Initialize()
    {
        if (Instance._isInitialized) return;

        Instance._storage = new TutorialStorage();
        Instance._data = Instance._storage.Load();

        Instance._stepManager = new TutorialStepManager(Instance._data);
        Instance._stepManager.OnStepReady += Instance.OnStepReadyCallback;
        Instance._stepManager.OnStepComplete += Instance.OnStepCompleteCallback;
        Instance._stepManager.OnStepPassed += Instance.OnStepPassedCallback;

        // The flag is set before OnInitialized and the forced check, so any code those trigger
        // that queries IsStepComplete or GetStepById gets live answers instead of false or null.
        Instance._isInitialized = true;
        if (OnInitialized != null)
            OnInitialized();

        // Runs last, after the step events are wired, so anything it raises reaches the callbacks
        // below.
        Instance._stepManager.ForceCheckReadySteps();
    }

    public static void Skip()
    {
        if (!IsInitialized) return;
        foreach (TutorialStep step in Instance._stepManager.Steps)
        {
            // The indexer assignment adds a missing id or overwrites an existing one; the data is
            // then saved once for all steps.
            Instance._data.CompleteSteps[step.Id] = true;
            step.Skip();
        }
        Instance._storage.Save(Instance._data);
        if (Instance._isShowing)
        {
            Instance.CloseWindow();
        }
    }

    public static void RegisterButton(TutorialButton button)
    {
        // The button is listed even before initialization, so a step that becomes ready later can
        // still be paired with it; adding it twice lists it twice, and UnregisterButton removes
        // one entry.
        Instance._buttons.Add(button);
        if (!IsInitialized) return;
        // A button that appears after its step became ready opens the window at once, or is
        // attached as an extra target if that step's window is already up.
        TutorialStep step = Instance.GetReadyStepForAvailableButton(button);
        if (step != null)
        {
            Instance.ShowWindow(step, button);
        }
    }

    public static void UnregisterButton(TutorialButton button)
    {
        Instance._buttons.Remove(button);
    }

    public static TutorialStep GetStepById(string stepId)
    {
        if (!IsInitialized) return null;
        return Instance._stepManager[stepId];
    }

    public static bool IsStepComplete(string stepId)
    {
        if (!IsInitialized) return false;
        TutorialStep step = GetStepById(stepId);
        return step != null && step.IsComplete;
    }

    public static bool IsStepPassed(string stepId)
    {
        if (!IsInitialized) return false;
        TutorialStep step = GetStepById(stepId);
        return step != null && step.IsPassed;
    }

    private TutorialButton GetAvailableButtonForReadyStep(TutorialStep step)
    {
        // Returns the first registered button of the matching type, or null, which ShowWindow
        // treats as having no target.
        return _buttons.FirstOrDefault(tutorialButton => tutorialButton.Type == step.ButtonType);
    }

    private TutorialStep GetReadyStepForAvailableButton(TutorialButton button)
    {
        // The step must be ready and neither complete nor passed; the first such step in manager
        // order wins.
        return _stepManager.Steps.FirstOrDefault(tutorialStep =>
            tutorialStep.IsReady &&
            !tutorialStep.IsComplete &&
            !tutorialStep.IsPassed &&
            tutorialStep.ButtonType == button.Type);
    }

    private void OnStepReadyCallback(TutorialStep step)
    {
        TutorialButton button = GetAvailableButtonForReadyStep(step);
        ShowWindow(step, button);
    }

    private void OnStepPassedCallback(TutorialStep step)
    {
        CloseWindow();
        if (OnStepPassed != null)
            OnStepPassed(step);
    }

    private void OnStepCompleteCallback(TutorialStep step)
    {
        CloseWindow();
        if (OnStepComplete != null)
            OnStepComplete(step);

        // Add would throw on an existing key, hence the ContainsKey branch; saving happens after
        // every single completion.
        if (_data.CompleteSteps.ContainsKey(step.Id))
        {
            _data.CompleteSteps[step.Id] = true;
        }
        else
        {
            _data.CompleteSteps.Add(step.Id, true);
        }

        _storage.Save(_data);
    }

    private void ShowWindow(TutorialStep step, TutorialButton button)
    {
        if (IsComplete) return;
        // While a window is up, a call can only attach this button as an extra target: same step,
        // extra buttons allowed, and not the window's main button.
        if (_isShowing)
        {
            if (button == null || _window == null) return;
            if (_window.Step != step || !_window.Step.IsAdditionalButtonsAvailable || _window.Button == button) return;
            _window.AddAdditionalButton(button);
            return;
        }

        // Steps that need a real button wait until one is registered; Empty and None steps go
        // ahead without one.
        if (step.ButtonType != TutorialButtonTypes.Empty && step.ButtonType != TutorialButtonTypes.None && button == null) return;
        _isShowing = true;

        // Example: an Empty step creates the window even with a null button, while a None step
        // sets IsShowing and fires OnShow but creates no window.
        if (step.ButtonType == TutorialButtonTypes.Empty ||
            (step.ButtonType != TutorialButtonTypes.None && button != null))
        {
            InstantiateWindow();
            _window.Show(step, button);
        }
        _currentStepButtonType = step.ButtonType;
        if (OnShow != null)
            OnShow(step.ButtonType);
    }

    private void CloseWindow()
    {
        // Cleared even when nothing is showing, so CurrentStepButtonType is null after any pass or
        // completion.
        _currentStepButtonType = null;
        if (!_isShowing) return;
        if (_window != null)
        {
            _window.Close();
        }
        _isShowing = false;
        if (OnClose != null)
            OnClose();
    }

    private void InstantiateWindow()
    {
        // The window is created once and reused; later calls return here while _window is set.
        if (_window != null) return;
        var window = Resources.Load<TutorialWindow>("Windows/WindowTutorial");
        if (!window) return;

        _window = Instantiate(window, null, false);
        _window.OnButtonClick += OnButtonClickHandler;
        _window.OnWindowClick += OnWindowClickHandler;

        Camera uiCamera;
        // A camera tagged UiCamera is preferred, with Camera.main as the fallback; a window
        // without its own Canvas is parented under TutorUICanvas instead.
        var go = GameObject.FindGameObjectWithTag("UiCamera");
        if (go)
        {
            uiCamera = go.GetComponent<Camera>();
        }
        else
        {
            uiCamera = Camera.main;
        }
        var canvas = _window.GetComponent<Canvas>();
        if (canvas)
        {
            canvas.worldCamera = uiCamera;
        }
        else
        {
            TutorUICanvas.Instance.AddChildWindow(_window.gameObject);
        }
    }

    private void OnWindowClickHandler()
    {
        if (OnWindowClick != null)
            OnWindowClick();
    }

    private void OnButtonClickHandler(TutorialButton button)
    {
        if (OnButtonClick != null)
            OnButtonClick(button);
    }

    private void OnDestroy()
    {
        if (_stepManager == null) return;
        _stepManager.OnStepReady -= OnStepReadyCallback;
        _stepManager.OnStepComplete -= OnStepCompleteCallback;
    }
}
