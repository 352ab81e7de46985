/*
 * Blends the tile tint between two colours while an animator state plays, with a curve over
 * normalized time giving the blend factor.
 */
using UnityEngine;

public class TileGraphicColorSMB : TileGraphicSMB
{
    [SerializeField]
    private Color _from;
    [SerializeField]
    private Color _to;
    [SerializeField]
    private AnimationCurve _curve;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!HasTileGraphic(animator))
        {
            return;
        }
        _graphic.TintColor = Color.Lerp(_from, _to, _curve.Evaluate(0.0f));
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!HasTileGraphic(animator))
        {
            return;
        }
        // Color.Lerp clamps the factor to 0..1, so curve values outside that range stop at _from
        // or _to.
        _graphic.TintColor = Color.Lerp(_from, _to, _curve.Evaluate(stateInfo.normalizedTime));
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!HasTileGraphic(animator))
        {
            return;
        }
        // Exit sets _to directly without the curve, so the tint ends on _to whatever the curve's
        // end value.
        _graphic.TintColor = Color.Lerp(_from, _to, 1.0f);
    }
}
