/*
 * Captures a swipe from one pointer event: the press and release positions, the angle between them
 * and one of eight directions, all fixed when it is constructed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//информация про свайп
public class SwipeData
{
    public SwipeData(PointerEventData eventData)
    {
        StartPoint = eventData.pressPosition;

        EndPoint = eventData.position;

        SetSwipeDirection();
    }

    public SwipeDirectionType SwipeDirection { get; private	set; }
    public Vector2 StartPoint { get; private set; }
    public Vector2 EndPoint { get; private set; }

    public float SwipeAngle { get; private set; }

    private void SetSwipeDirection()
    {
        // Atan2 gives -180 to 180 counterclockwise from the right. Negatives are moved into 0–360
        // and the result is flipped to clockwise, so a straight up swipe (90) ends at 270 and a
        // down-left one (-135) at 135.
        var swipeDirection = (EndPoint - StartPoint).normalized;
        SwipeAngle = Mathf.Atan2(swipeDirection.y, swipeDirection.x) * Mathf.Rad2Deg;

        if (SwipeAngle < 0)
            SwipeAngle = 360 + SwipeAngle;

        SwipeAngle = 360 - SwipeAngle;

        // Each sector spans 45 degrees, and a value on a shared border goes to the earlier branch.
        // Anything left over counts as Right, including 360 from a rightward or zero-length swipe.
        if (SwipeAngle >= 292.5f && SwipeAngle <= 337.5f)
        {
            SwipeDirection = SwipeDirectionType.UpRight;
        }
        else if (SwipeAngle >= 247.5f && SwipeAngle <= 292.5f)
        {
            SwipeDirection = SwipeDirectionType.Up;
        }
        else if (SwipeAngle >= 202.5f && SwipeAngle <= 247.5f)
        {
            SwipeDirection = SwipeDirectionType.UpLeft;
        }
        else if (SwipeAngle >= 157.5f && SwipeAngle <= 202.5f)
        {
            SwipeDirection = SwipeDirectionType.Left;
        }
        else if (SwipeAngle >= 112.5f && SwipeAngle <= 157.5f)
        {
            SwipeDirection = SwipeDirectionType.DownLeft;
        }
        else if (SwipeAngle >= 67.5f && SwipeAngle <= 112.5f)
        {
            SwipeDirection = SwipeDirectionType.Down;
        }
        else if (SwipeAngle >= 22.5f && SwipeAngle <= 67.5f)
        {
            SwipeDirection = SwipeDirectionType.DownRight;
        }
        else
        {
            SwipeDirection = SwipeDirectionType.Right;
        }
    }
}
