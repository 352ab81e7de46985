/*
 * Each frame sets the sign of a transform's x and y scale from FlipX and FlipY, keeping
 * magnitudes, defaulting to this object's transform.
 */
using UnityEngine;

public class TransformFlipController : FlipController
{
    [SerializeField]
    private Transform _tr;

    protected override void Awake()
    {
        if(_tr == null)
        {
            _tr = GetComponent<Transform>();
        }
    }

    protected override void Update()
    {
        Vector3 scale = _tr.localScale;
        scale.x = FlipX ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
        scale.y = FlipY ? -Mathf.Abs(scale.y) : Mathf.Abs(scale.y);
        _tr.localScale = scale;
    }
}
