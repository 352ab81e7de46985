using Math3Bridge.Utilities;
using UnityEngine;

namespace Assets.Match3.Scripts.Utilities
{
    /// <summary>
    /// The part of the world that the screen shows, centred on the camera at Catalogue.RESOLUTION
    /// pixels a unit; positions relative to it run from 0 to 1 across and up.
    /// </summary>
    public class SceneBounds : MonoBehaviour
    {
        public Vector2 size => new Vector2(Screen.width, Screen.height) / Catalogue.RESOLUTION;

        public Rect bounds => new Rect(-size.x / 2, -size.y / 2, size.x, size.y);

        /// <summary>
        /// The pixels at the top of the screen that the safe area leaves out.
        /// </summary>
        public float yOffsetUI => Screen.height - (Screen.safeArea.y + Screen.safeArea.height);

        /// <summary>
        /// The world position at that share of the bounds, keeping the object's depth; the object
        /// is moved there unless computeOnly.
        /// </summary>
        public Vector3 setRelativePos(GameObject go, float relativeX, float relativeY, bool computeOnly = false, bool keepDepth = false)
        {
            var rect = bounds;
            var position = new Vector3(rect.x + relativeX * rect.width, rect.y + relativeY * rect.height, keepDepth ? go.transform.position.z : 0);
            if (!computeOnly)
                go.transform.position = position;
            return position;
        }

        public Point getRelativePos(Vector3 position, bool clamp)
        {
            var rect = bounds;
            var x = (position.x - rect.x) / rect.width;
            var y = (position.y - rect.y) / rect.height;
            return clamp ? new Point(Mathf.Clamp01(x), Mathf.Clamp01(y)) : new Point(x, y);
        }
    }
}
