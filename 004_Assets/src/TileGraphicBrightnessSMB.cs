/*
 * Drives the tile graphic's brightness from a curve over the animator state's normalized time,
 * starting at the curve's value at 0 on enter.
 */
using UnityEngine;

public class TileGraphicBrightnessSMB : TileGraphicSMB
{
    [SerializeField]
    private AnimationCurve _curve;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!HasTileGraphic(animator))
        {
            return;
        }
        _graphic.Brightness = _curve.Evaluate(0.0f);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!HasTileGraphic(animator))
        {
            return;
        }
        _graphic.Brightness = _curve.Evaluate(stateInfo.normalizedTime);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!HasTileGraphic(animator))
        {
            return;
        }
        // Exit evaluates at exactly 1, so the end value is set even if the state is left early.
        _graphic.Brightness = _curve.Evaluate(1.0f);
    }
}
