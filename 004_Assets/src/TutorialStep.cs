/*
 * Base class for one tutorial step: it holds the step's id, its static scene data and its ready,
 * passed, complete and showing flags. A step built as incomplete waits for
 * TutorialController.OnInitialized. Initialize then subscribes to controller and scene events,
 * runs CheckComplete, and runs CheckReady only if the step is still incomplete. Subclasses
 * override those checks and call Ready, Passed or Complete, which update the flags and raise the
 * matching events. While showing, a step counts as passed when a button of its type is clicked or,
 * for the Empty type, when the tutorial window is clicked.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaBex.Client;
using JaltaBex.Shared.StaticData;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class TutorialStep
{
    public string Id { get; protected set; }
    public bool IsReady { get; protected set; }
    public bool IsPassed { get; protected set; }
    public bool IsComplete { get; protected set; }
    public bool IsNowShowing { get; protected set; }
    
    public TutorialButtonTypes ButtonType { get; protected set; }

    public event TutorialStepHandler OnComplete;
    public event TutorialStepHandler OnReady;
    public event TutorialStepHandler OnPassed;

    public bool ForceOffShadowOnTop { get; protected set; }
    public bool ForceOffShadowOnBottom { get; protected set; }
    public bool ShowTapToContinueText { get; protected set; }
    public bool IsAdditionalButtonsAvailable { get; protected set; }

    public List<TutorialButtonTypes> UnblockButtonTypes => _unblockButtonTypes;
    public Vector3 ButtonOffset => _buttonOffset;

    public TutorialScene StaticStep { get; private set; }

    protected List<TutorialButtonTypes> _unblockButtonTypes = new List<TutorialButtonTypes>();
    protected Vector3 _buttonOffset = Vector3.zero;

    protected TutorialStep(string id, bool isComplete, TutorialButtonTypes buttonType)
    {
        Id = id;
        IsComplete = isComplete;
        ButtonType = buttonType;
        // StaticStep is null when no tutorial scene has this id, and TutorialWindow checks for
        // that before it reads the dialogs.
        StaticStep = GameManager.Instance.staticStorage.StaticData.TutorialScenes.FirstOrDefault(scene => scene.Id == id);

        // Steps already complete never hook Initialize, so they subscribe to nothing and never
        // raise events.
        if (isComplete == false)
            TutorialController.OnInitialized += Initialize;
    }

    public void Show()
    {
        IsNowShowing = true;
    }

    public void Skip()
    {
        // Skip only sets the flag: it raises no event, leaves subscriptions in place and does not
        // clear IsNowShowing.
        IsComplete = true;
    }
    
    protected virtual void Initialize()
    {
        Subscribe();
        // The completion check runs first, so a step found complete here never evaluates
        // readiness.
        CheckComplete();
        if (IsComplete == false)
            CheckReady();
    }

    protected virtual void Complete()
    {
        // Handlers are removed before OnComplete fires, so controller events raised by its
        // handlers no longer reach this step.
        Unsubscribe();
        IsComplete = true;

        OnComplete?.Invoke(this);
        
        // IsNowShowing is cleared after the event, so OnComplete handlers still see the step as
        // showing.
        IsNowShowing = false;
    }

    protected virtual void Ready()
    {
        IsReady = true;
        OnReady?.Invoke(this);
    }

    protected virtual void Passed()
    {
        // Clearing IsReady and setting IsPassed keeps TutorialStepManager.ForceCheckReadySteps
        // from re-announcing this step.
        IsReady = false;
        IsPassed = true;
        OnPassed?.Invoke(this);
        IsNowShowing = false;
    }

    protected virtual void CheckReady() { }
    protected virtual void CheckComplete() { }

    protected virtual void Subscribe()
    {
        TutorialController.OnButtonClick += OnAnyButtonClickCallback;
        TutorialController.OnStepPassed += OnAnyStepPassedCallback;
        TutorialController.OnStepComplete += OnAnyStepCompleteCallback;
        TutorialController.OnWindowClick += OnTutorialWindowClick;

        SceneManager.activeSceneChanged += OnSceneChange;
    }

    protected virtual void Unsubscribe()
    {
        TutorialController.OnButtonClick -= OnAnyButtonClickCallback;
        TutorialController.OnStepPassed -= OnAnyStepPassedCallback;
        TutorialController.OnStepComplete -= OnAnyStepCompleteCallback;
        TutorialController.OnWindowClick -= OnTutorialWindowClick;

        SceneManager.activeSceneChanged -= OnSceneChange;
    }

    protected virtual void OnAnyStepPassedCallback(TutorialStep step) { }
    protected virtual void OnAnyStepCompleteCallback(TutorialStep step) { }

    protected virtual void OnAnyButtonClickCallback(TutorialButton button)
    {
        // Clicks count only while the step is showing and only for its own button type.
        if (button.Type == ButtonType && IsNowShowing) Passed();
    }

    protected virtual void OnTutorialWindowClick()
    {
        // A window click passes only steps whose button type is Empty.
        if (ButtonType == TutorialButtonTypes.Empty && IsNowShowing) Passed();
    }

    protected virtual void OnSceneChange(Scene scene1, Scene scene2) { }
}
