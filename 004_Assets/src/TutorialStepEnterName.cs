/*
 * Name entry step that is ready once TutorialStepIntro is complete. Each Ready call opens the name
 * window with Complete as its callback, so submitting a name finishes the step. CheckComplete
 * finishes the step directly when the player already has a nickname.
 */
using JaltaBex.Client;

public class TutorialStepEnterName : TutorialStep
{
    public TutorialStepEnterName(bool isComplete)
        : base("TutorialStepEnterName", isComplete, TutorialButtonTypes.None)
    {
    }

    protected override void Ready()
    {
        base.Ready();
        WindowsStorage.ShowWindow<WindowNameController>(false).Initialize(Complete);
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        if (step.Id == "TutorialStepIntro")
        {
            Ready();
        }
    }

    protected override void CheckReady()
    {
        base.CheckReady();
        if (TutorialController.IsStepComplete("TutorialStepIntro"))
        {
            Ready();
        }
    }

    protected override void CheckComplete()
    {
        base.CheckComplete();
        if (GameManager.Instance.playerBl.IsNicknameSetted)
        {
            Complete();
        }
    }
}
