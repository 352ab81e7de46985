/*
 * OpenAr button step that is ready once TutorialStepBuyMatch3BonusFirstTime is complete and
 * complete once TutorialStepArFindCharacter is complete. Each condition is both polled, in
 * CheckReady or CheckComplete, and handled in the completion callback. A scene change reruns
 * CheckReady.
 */
using JaltaBex.Client.Enums;
using UnityEngine.SceneManagement;

public class TutorialStepGoAr : TutorialStep
{
    public TutorialStepGoAr(bool isComplete)
        : base("TutorialStepGoAr", isComplete, TutorialButtonTypes.OpenAr)
    {
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        if (step.Id == "TutorialStepBuyMatch3BonusFirstTime")
        {
            Ready();
        }
        if (step.Id == "TutorialStepArFindCharacter")
        {
            Complete();
        }
    }

    protected override void CheckComplete()
    {
        base.CheckComplete();
        if (TutorialController.IsStepComplete("TutorialStepArFindCharacter"))
        {
            Complete();
        }
    }

    protected override void CheckReady()
    {
        base.CheckReady();
        if (TutorialController.IsStepComplete("TutorialStepBuyMatch3BonusFirstTime"))
        {
            Ready();
        }
    }

    protected override void OnSceneChange(Scene scene1, Scene scene2)
    {
        base.OnSceneChange(scene1, scene2);
        CheckReady();
    }
}
