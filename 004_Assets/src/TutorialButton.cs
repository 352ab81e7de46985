/*
 * A clickable tutorial target that registers itself with TutorialController while enabled and
 * unregisters while disabled. Clicks reach OnClick subscribers only after RenderUp has marked it
 * on top, and stop again after RenderDown.
 */
using UnityEngine;

public class TutorialButton : MonoBehaviour
{
    public TutorialButtonTypes Type;
    public event TutorialButtonClickHandler OnClick;
    public Vector3 Offset = new Vector3(0, 150, 0);
    public Vector3 Rotation = Vector3.zero;
    protected bool _isRenderedOnTop = false;

    public virtual void RenderUp()
    {
        _isRenderedOnTop = true;
    }

    public virtual void RenderDown()
    {
        _isRenderedOnTop = false;
    }

    protected virtual void Click()
    {
        if (!_isRenderedOnTop) return;
        if (OnClick != null)
            OnClick(this);
    }

    private void OnEnable()
    {
        TutorialController.RegisterButton(this);
    }

    private void OnDisable()
    {
        TutorialController.UnregisterButton(this);
    }
}
