/*
 * Exit confirmation for the match-3 game. Each button closes the window with an animation and then
 * calls either WinHack or CloseMatch3 on the controller passed to Init. Dispose releases that
 * controller.
 */
using UnityEngine;

public class WindowExitMatch3Controller : AnimWindowController {

    private Match3Controller _controller;

    public void Init(Match3Controller controller) {
        _controller = controller;
    }

    public void WinClick() {
        Close(false);
        _controller.WinHack();
    }

    public void ExitClick() {
        Close(false);
        _controller.CloseMatch3();
    }

    public override void Dispose() {
        base.Dispose();

        _controller = null;
    }
}
