/*
 * Window that closes and opens through the events of WAnimationController. Awake subscribes the
 * open and close handlers, and Dispose removes them; the base class calls Dispose from OnDestroy.
 * Close(true) only starts the close animation, and the close-complete event later runs base.Close
 * and CloseComplete. OpenComplete is an empty hook that subclasses can override.
 */
using UnityEngine.Events;
using UnityEngine.UI;

public class AnimWindowController : BaseWindowController
{
    public WAnimationController WAnimationController;

    protected override void Awake()
    {
        base.Awake();

        AddListenerCompleteCloseWindow();
    }

    public void AddListenerCompleteCloseWindow()
    {
        WAnimationController.OnAnimCompleteCloseWindow.AddListener(CloseAnimCompleteHandler);

        WAnimationController.OnAnimCompleteOpenWindow.AddListener(OpenAnimCompleteHandler);
    }

    void OpenAnimCompleteHandler()
    {
        OpenComplete();
    }

    public virtual void OpenComplete()
    {

    }

    void CloseAnimCompleteHandler()
    {
        base.Close();

        CloseComplete();
    }

    public virtual void CloseComplete()
    {
        base.Close();
    }

    /// <summary>
    /// This overload hides the base Close rather than overriding it; with isAnimate false the
    /// window closes at once without animation.
    /// </summary>
    public virtual void Close(bool isAnimate = false)
    {
        if (isAnimate)
        {
            WAnimationController.StartAnimateCloseWindow();
            return;
        }

        base.Close();
    }

    public override void Dispose()
    {
        WAnimationController.OnAnimCompleteCloseWindow.RemoveListener(CloseAnimCompleteHandler);

        WAnimationController.OnAnimCompleteOpenWindow.RemoveListener(OpenAnimCompleteHandler);
    }
}
