/*
 * Copies FlipX and FlipY onto the SpriteRenderer of the same GameObject every frame, so a change
 * shows on the next Update.
 */
using UnityEngine;

public class FlipController : MonoBehaviour
{
    public bool FlipX;
    public bool FlipY;

    private SpriteRenderer _sr;

    protected virtual void Awake()
    {
        _sr = GetComponent<SpriteRenderer>();
    }

    protected virtual void Update()
    {
        _sr.flipX = FlipX;
        _sr.flipY = FlipY;
    }
}
