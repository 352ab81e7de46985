/*
 * ChooseAlley step that becomes ready once TutorialStepOpenParksWindow is complete and finishes as
 * soon as it is passed. Its constructor also records the id of the first park's second alley in
 * the static SecondAlleyId.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using System;
using System.Linq;

public class TutorialStepGoToAlley : TutorialStep
{
    /// <summary>
    /// Static, so it is shared by all instances. It keeps its previous value, or null if never set,
    /// when the park has fewer than two alleys.
    /// </summary>
    public static string SecondAlleyId;

    public TutorialStepGoToAlley(bool isComplete)
        : base("TutorialStepGoToAlley", isComplete, TutorialButtonTypes.ChooseAlley)
    {
        this.ForceOffShadowOnTop = true;
        this.ForceOffShadowOnBottom = true;
        this.GetAlleyId();
    }


    protected override void CheckReady()
    {
        base.CheckReady();
        if (TutorialController.IsStepComplete("TutorialStepOpenParksWindow"))
        {
            Ready();
        }
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        if (step.Id == "TutorialStepOpenParksWindow")
        {
            Ready();
        }
    }

    protected override void Passed()
    {
        base.Passed();
        Complete();
    }

    private void GetAlleyId()
    {
        var park = GameManager.Instance.playerBl.ParkManager.Parks.First();
        if (park == null || park.Alleys.Count <= 1)
        {
            return;
        }

        SecondAlleyId = park.Alleys[1].Id;
    }
}
