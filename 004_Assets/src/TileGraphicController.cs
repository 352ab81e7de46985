/*
 * Abstract tile visual driven by animator behaviours: PlayAnimation starts a named animation, and
 * the properties hold plain values unless a subclass applies them.
 */
using UnityEngine;

public abstract class TileGraphicController : MonoBehaviour
{
    public abstract void PlayAnimation(int layer, string animationName, bool loop);

    public virtual Color TintColor
    {
        get;
        set;
    }

    public virtual float Brightness
    {
        get;
        set;
    }

    public virtual float Saturation
    {
        get;
        set;
    }

    public virtual bool Shine
    {
        get;
        set;
    }

    public virtual float ShineLocation
    {
        get;
        set;
    }

    public virtual int SortingOrder
    {
        get;
        set;
    }
}
