/*
 * Converts a rectangle in screen pixels into normalized anchors, so the RectTransform's anchor box
 * spans exactly that area.
 */
using UnityEngine;

public static class RectTransformExtensions
{
    public static void ApplySafeArea(this RectTransform rectTransform, Rect area)
    {
        var anchorMin = area.position;
        var anchorMax = area.position + area.size;
        // Example: on a 1000×2000 screen, a safe area at y=100 with height 1800 gives anchors from
        // y 0.05 to 0.95.
        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;
        rectTransform.anchorMin = anchorMin;
        rectTransform.anchorMax = anchorMax;
    }
}
