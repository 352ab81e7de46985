/// <summary>
/// After a lost level: play it again, or leave the board.
/// </summary>
public class WindowRestartMatch3Controller : AnimWindowController
{
    private Match3Controller _match3Controller;

    public void Init(Match3Controller controller)
    {
        _match3Controller = controller;
    }

    public void RestartClick()
    {
        Close(false);
        _match3Controller.OpenStartMatch3Window(true);
    }

    public void ExitClick()
    {
        Close(false);
        _match3Controller.CloseMatch3();
    }

    public override void Dispose()
    {
        base.Dispose();
        _match3Controller = null;
    }
}
