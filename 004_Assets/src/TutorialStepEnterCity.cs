/*
 * Runs city entry once main_tutorial_step22 is complete. It opens the city window and completes
 * when that window reports back through its Init callback. A player whose city is already set is
 * completed at Initialize, and no window is shown.
 */
using JaltaBex.Client;

public class TutorialStepEnterCity: TutorialStep
{
    public TutorialStepEnterCity(bool isComplete)
     : base("tutorial_enter_city_step", isComplete, TutorialButtonTypes.None)
    {
    }

    protected override void Initialize()
    {
        base.Initialize();
        if (GameManager.Instance.playerBl.IsCitySetted)
        {
            Complete();
            return;
        }
        // Covers the case where step 22 was already finished before this step initialized; the
        // callback covers the case where it finishes later.
        if (TutorialController.IsStepComplete("main_tutorial_step22"))
        {
            ShowWindowCity();
        }
    }

    protected override void OnAnyStepCompleteCallback(TutorialStep step)
    {
        base.OnAnyStepCompleteCallback(step);
        if (step.Id == "main_tutorial_step22")
        {
            ShowWindowCity();
        }
    }

    private void ShowWindowCity()
    {
        WindowsStorage.ShowWindow<WindowCityController>(false).Init(OnEnterCityComplete);
    }

    private void OnEnterCityComplete()
    {
        Complete();
    }
}
