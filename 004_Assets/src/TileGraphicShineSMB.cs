/*
 * Turns the tile's shine on while an animator state plays, sweeping its location along a curve
 * over normalized time, and off on exit.
 */
using UnityEngine;

public class TileGraphicShineSMB : TileGraphicSMB
{
    [SerializeField]
    private AnimationCurve _curve;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!HasTileGraphic(animator))
        {
            return;
        }
        _graphic.Shine = true;
        _graphic.ShineLocation = _curve.Evaluate(0.0f);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!HasTileGraphic(animator))
        {
            return;
        }
        // Shine is reasserted on every update, and the Spine graphic's setter ignores unchanged
        // values.
        _graphic.Shine = true;
        _graphic.ShineLocation = _curve.Evaluate(stateInfo.normalizedTime);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!HasTileGraphic(animator))
        {
            return;
        }
        // Shine is cleared first, so the Spine graphic stores the final location without writing
        // it to the shine block.
        _graphic.Shine = false;
        _graphic.ShineLocation = _curve.Evaluate(1.0f);
    }
}
