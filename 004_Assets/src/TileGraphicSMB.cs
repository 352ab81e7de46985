/*
 * Base for animator behaviours that find the tile graphic among the animator's children and cache
 * it for later callbacks.
 */
using UnityEngine;

public class TileGraphicSMB : StateMachineBehaviour
{
    protected TileGraphicController _graphic;

    protected bool HasTileGraphic(Animator animator)
    {
        if(_graphic == null)
        {
            _graphic = animator.GetComponentInChildren<TileGraphicController>();
        }
        return _graphic != null;
    }
}
