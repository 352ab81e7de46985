/*
 * Animator state behaviour that moves the tile tint's alpha along a curve over normalized time,
 * from its value at 0 on enter to its value at 1 on exit, keeping RGB.
 */
using UnityEngine;

public class TileGraphicAlphaSMB : TileGraphicSMB
{
    [SerializeField]
    private AnimationCurve _curve;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!HasTileGraphic(animator))
        {
            return;
        }

        Color col = _graphic.TintColor;
        col.a = _curve.Evaluate(0.0f);
        _graphic.TintColor = col;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!HasTileGraphic(animator))
        {
            return;
        }

        Color col = _graphic.TintColor;
        // Normalized time passes 1 in looping states, e.g. 1.3 on the second pass, and the curve's
        // wrap mode decides the result.
        col.a = _curve.Evaluate(stateInfo.normalizedTime);
        _graphic.TintColor = col;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!HasTileGraphic(animator))
        {
            return;
        }
        Color col = _graphic.TintColor;
        col.a = _curve.Evaluate(1.0f);
        _graphic.TintColor = col;
    }
}
