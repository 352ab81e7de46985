// Stand-in for the waypoint navigation plug-in: waypoints linked into a graph, a random pick and a shortest path.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WaypointsNavigation
{
    public class Waypoint : MonoBehaviour
    {
        [SerializeField] internal List<Waypoint> _links = new List<Waypoint>();
    }

    /// <summary>
    /// The waypoints below it.
    /// </summary>
    public class NavigationManager : MonoBehaviour
    {
        public Waypoint GetRandomWaypoint()
        {
            var waypoints = gameObject.GetComponentsInChildren<Waypoint>();
            return waypoints.Length == 0 ? null : waypoints[Random.Range(0, waypoints.Length)];
        }
    }

    public class NavigationAgent : MonoBehaviour
    {
        /// <summary>
        /// The fewest links from start to end, both included; just the start when end can't be
        /// reached.
        /// </summary>
        public List<Waypoint> GetPath(Waypoint start, Waypoint end)
        {
            var previous = new Dictionary<Waypoint, Waypoint> { [start] = null };
            var queue = new Queue<Waypoint>(new[] { start });
            while (queue.Count > 0 && !previous.ContainsKey(end))
            {
                var current = queue.Dequeue();
                foreach (var next in current._links.Where(x => x != null && !previous.ContainsKey(x)))
                {
                    previous[next] = current;
                    queue.Enqueue(next);
                }
            }
            if (!previous.ContainsKey(end))
                return new List<Waypoint> { start };
            var path = new List<Waypoint>();
            for (var at = end; at != null; at = previous[at])
                path.Insert(0, at);
            return path;
        }
    }
}
