/*
 * Tutorial step for taking the AR reward. It becomes ready only in "ARScene", once
 * "TutorialStepArFindCharacter" is complete and while it is itself neither complete nor ready, and
 * it completes as soon as it is passed.
 */
using JaltaBex.Client;
using UnityEngine.SceneManagement;

public class TutorialStepArTakeReward : TutorialStep
{
    public TutorialStepArTakeReward(bool isComplete) : base("TutorialStepArTakeReward", isComplete, TutorialButtonTypes.TakeArReward)
    {
        ForceOffShadowOnBottom = true;
    }

    protected override void Passed()
    {
        base.Passed();
        Complete();
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        if (step.Id == "TutorialStepArFindCharacter")
        {
            CheckReady();
        }
    }

    protected override void CheckReady()
    {
        // The base check is not called here; readiness is rechecked whenever the find-character
        // step completes.
        bool isStepComplete = TutorialController.IsStepComplete("TutorialStepArFindCharacter");

        if (SceneManager.GetActiveScene().name == "ARScene" && !IsComplete && !IsReady && isStepComplete)
        {
            Ready();
        }
    }


}
