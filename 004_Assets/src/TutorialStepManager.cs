/*
 * Builds the fixed list of tutorial steps and marks each one complete or not by looking up its
 * name in saved TutorialData. For every step that starts incomplete, the manager subscribes to the
 * step's Ready, Passed and Complete events and re-raises them as OnStepReady, OnStepPassed and
 * OnStepComplete. When a step completes, the manager detaches from it and sends a
 * "TutorialStepComplete" analytics event with the step id before forwarding. Callers can find a
 * step by id through the indexer. ForceCheckReadySteps replays ready events on demand.
 */
using System.Collections.Generic;
using System.Linq;

public class TutorialStepManager
{
    public List<TutorialStep> Steps { get; private set; }

    public event TutorialStepHandler OnStepComplete;
    public event TutorialStepHandler OnStepReady;
    public event TutorialStepHandler OnStepPassed;
    
    public TutorialStepManager(TutorialData data)
    {
        _data = data;
        // The steps are constructed in this list order, so each incomplete step registers its
        // Initialize with TutorialController.OnInitialized in this same order.
        Steps = new List<TutorialStep>
        {
            // всегда запускается первой
            new TutorialStepIntro(IsStepComplete(TutorialStepNames.Intro)),

            new TutorialStepPreStartMatch3FirstTime(IsStepComplete(TutorialStepNames.PreStartMatch3FirstTime)),
            new TutorialStepStartMatch3FirstTime(IsStepComplete(TutorialStepNames.StartMatch3FirstTime)),
            new TutorialStepOpenWindowSlotsFirstTime(IsStepComplete(TutorialStepNames.OpenWindowSlotsFirstTime)),
            new TutorialStepChooseSlotFirstTime(IsStepComplete(TutorialStepNames.ChooseSlotFirstTime)),
            new TutorialStepBuildSlotFirstTime(IsStepComplete(TutorialStepNames.BuildSlotFirstTime)),

            new TutorialStepPreStartMatch3SecondTime(IsStepComplete(TutorialStepNames.PreStartMatch3SecondTime)),
            new TutorialStepStartMatch3SecondTime(IsStepComplete(TutorialStepNames.StartMatch3SecondTime)),
            new TutorialStepOpenWindowSlotsSecondTime(IsStepComplete(TutorialStepNames.OpenWindowSlotsSecondTime)),
            new TutorialStepChooseSlotSecondTime(IsStepComplete(TutorialStepNames.ChooseSlotSecondTime)),
            new TutorialStepBuildSlotSecondTime(IsStepComplete(TutorialStepNames.BuildSlotSecondTime)),

            new TutorialStepPreStartMatch3ThirdTime(IsStepComplete(TutorialStepNames.PreStartMatch3ThirdTime)),
            new TutorialStepStartMatch3ThirdTime(IsStepComplete(TutorialStepNames.StartMatch3ThirdTime)),
            new TutorialStepOpenWindowSlotsThirdTime(IsStepComplete(TutorialStepNames.OpenWindowSlotsThirdTime)),
            new TutorialStepChooseSlotThirdTime(IsStepComplete(TutorialStepNames.ChooseSlotThirdTime)),
            new TutorialStepBuildSlotThirdTime(IsStepComplete(TutorialStepNames.BuildSlotThirdTime)),
            
            new TutorialStepPreStartMatch3FourthTime(IsStepComplete(TutorialStepNames.PreStartMatch3FourthTime)),
            new TutorialStepStartMatch3FourthTime(IsStepComplete(TutorialStepNames.StartMatch3FourthTime)),
            new TutorialStepOpenWindowSlotsFourthTime(IsStepComplete(TutorialStepNames.OpenWindowSlotsFourthTime)),
            new TutorialStepChooseSlotFourthTime(IsStepComplete(TutorialStepNames.ChooseSlotFourthTime)),
            new TutorialStepBuildSlotFourthTime(IsStepComplete(TutorialStepNames.BuildSlotFourthTime)),

            new TutorialStepFeedCharacter(IsStepComplete(TutorialStepNames.FeedCharacter)),

            new TutorialStepChooseMatch3BonusFirstTime(IsStepComplete(TutorialStepNames.ChooseMatch3BonusFirstTime)),
            new TutorialStepBuyMatch3BonusFirstTime(IsStepComplete(TutorialStepNames.BuyMatch3BonusFirstTime)), 
            
            new TutorialStepArFindCharacter(IsStepComplete(TutorialStepNames.ArFindCharacter)),

            new TutorialStepSwipeToFirstHill(IsStepComplete(TutorialStepNames.SwipeToFirstHill)),
            new TutorialStepDestroyPinata(IsStepComplete(TutorialStepNames.DestroyPinata)),
            new TutorialStepTakePinataReward(IsStepComplete(TutorialStepNames.TakePinataReward)),
            new TutorialStepOpenParksWindow(IsStepComplete(TutorialStepNames.OpenParksWindow)),
            new TutorialStepGoToAlley(IsStepComplete(TutorialStepNames.GoToAlley)),
        };

        // Subscribe runs after the whole list exists, and it skips steps that were constructed as
        // complete.
        Subscribe();
    }

    /// <summary>
    /// The indexer returns null for an unknown id, and returns the first match if two steps share
    /// an id.
    /// </summary>
    public TutorialStep this[string id] => Steps.FirstOrDefault(step => step.Id == id);
    
    public void ForceCheckReadySteps()
    {
        // Without listeners there is nothing to replay.
        if(OnStepReady == null) return;
        
        // This re-raises OnStepReady for steps that are ready but neither passed nor complete, so
        // a listener that attached after a step became ready still receives it.
        foreach (var step in Steps)
            if (step.IsReady && !step.IsComplete && !step.IsPassed)
                OnStepReady.Invoke(step);
    }

    private void Subscribe()
    {
        foreach (var step in Steps)
            if(step.IsComplete == false)
            {
                step.OnComplete += OnStepCompleteCallback;
                step.OnReady += OnStepReadyCallback;
                step.OnPassed += OnStepPassedCallback;
            }
    }

    private void OnStepReadyCallback(TutorialStep step)
    {
        OnStepReady?.Invoke(step);
    }
    
    private void OnStepPassedCallback(TutorialStep step)
    {
        OnStepPassed?.Invoke(step);
    }

    private void OnStepCompleteCallback(TutorialStep step)
    {
        // After this, further events from the completed step are no longer forwarded or counted.
        step.OnComplete -= OnStepCompleteCallback;
        step.OnReady -= OnStepReadyCallback;
        step.OnPassed -= OnStepPassedCallback;

        GlobalsController.Instance.AnalyticService.SendEvent("TutorialStepComplete", step.Id );
        OnStepComplete?.Invoke(step);
    }
    
    private readonly TutorialData _data;
    
    /// <summary>
    /// With null data every step starts incomplete. Only the key's presence counts, not its bool
    /// value: an entry {"TutorialStepIntro": false} still marks Intro complete.
    /// </summary>
    private bool IsStepComplete(string id) => _data != null && _data.CompleteSteps.ContainsKey(id);
}
