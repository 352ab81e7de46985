/*
 * Provides tile-movement animation tuning through a ScriptableObject that Asset loads from a
 * Resources asset named AnimationSettings on first access and then caches in a static field.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/AnimationSettings")]
public class AnimationSettings : ScriptableObject
{
    private static AnimationSettings _asset = null;
    public static AnimationSettings Asset
    {
        get
        {
            return _asset ?? (_asset = Resources.Load<AnimationSettings>("AnimationSettings"));
        }
    }

    public AnimationCurve Curve_TileMoveToTarget = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public float TileMoveToTargetSpeed = 12f;

    public float TileMoveToTargetDelay = 0f;
}
