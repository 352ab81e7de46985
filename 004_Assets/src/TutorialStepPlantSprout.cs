/*
 * ChooseGardenSlot step that becomes ready only when TutorialStepGoToGarden has been passed and
 * the active scene is GardenScene; this is rechecked on every scene change. It completes once
 * TutorialStepWateringSprout is complete, found at check time or through the completion callback.
 */
using JaltaBex.Client.Enums;
using UnityEngine.SceneManagement;

public class TutorialStepPlantSprout: TutorialStep
{
    public TutorialStepPlantSprout(bool isComplete)
        :base("TutorialStepPlantSprout", isComplete, TutorialButtonTypes.ChooseGardenSlot)
    {

    }

    protected override void CheckComplete()
    {
        base.CheckComplete();
        if (TutorialController.IsStepComplete("TutorialStepWateringSprout"))
        {
            Complete();
        }
    }

    protected override void CheckReady()
    {
        base.CheckReady();
        var isStepGoToGarden = TutorialController.IsStepPassed("TutorialStepGoToGarden");
        // Both conditions are needed. For example, passing GoToGarden while still in the city
        // waits for the scene change into GardenScene.
        var isGardenScene = SceneManager.GetActiveScene().name == "GardenScene";
        if (isGardenScene && isStepGoToGarden)
        {
            Ready();
        }
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        if (step.Id == "TutorialStepWateringSprout")
        {
            Complete();
        }
    }

    protected override void OnSceneChange(Scene scene1, Scene scene2)
    {
        base.OnSceneChange(scene1, scene2);
        CheckReady();
    }
}
