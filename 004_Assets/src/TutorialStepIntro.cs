/*
 * Intro step that is always ready when checked and shows the intro window with Complete as its
 * callback. It completes directly once the player's Match3 game level is above 0.
 */
using JaltaBex.Client;

public class TutorialStepIntro : TutorialStep
{
    public TutorialStepIntro(bool isComplete)
        : base("TutorialStepIntro", isComplete, TutorialButtonTypes.None)
    {
    }

    protected override void CheckComplete()
    {
        base.CheckComplete();
        if (GameManager.Instance.playerBl.Match3.GameLevel > 0)
        {
            Complete();
        }
    }

    protected override void CheckReady()
    {
        base.CheckReady();
        Ready();
    }

    protected override void Ready()
    {
        base.Ready();
        var introWindow = WindowsStorage.ShowWindow<WindowIntro>(false);
        introWindow.Initialize(Complete);
    }
}
