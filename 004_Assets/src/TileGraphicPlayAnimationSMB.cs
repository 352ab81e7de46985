/*
 * Plays a configured animation on the tile graphic when its animator state is entered or, with
 * _onExit set, when it is left.
 */
using UnityEngine;

public class TileGraphicPlayAnimationSMB : TileGraphicSMB
{
    [SerializeField]
    private int _layer;
    [SerializeField]
    private string _animationName;
    [SerializeField]
    private bool _loop;
    [SerializeField]
    private bool _onExit;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // _onExit picks enter or exit, so the animation starts once per state visit.
        if (_onExit)
        {
            return;
        }
        if (!HasTileGraphic(animator))
        {
            return;
        }
        _graphic.PlayAnimation(_layer, _animationName, _loop);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!_onExit)
        {
            return;
        }
        if (!HasTileGraphic(animator))
        {
            return;
        }
        _graphic.PlayAnimation(_layer, _animationName, _loop);
    }
}
