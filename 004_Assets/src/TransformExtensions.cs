/*
 * Extension helpers that convert between DateTime and Unix-epoch milliseconds and apply bulk
 * operations to a Transform's children or a GameObject's hierarchy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TransformExtensions
{
    public static double MsSince1970(this DateTime value)
    {
        // The epoch has DateTimeKind.Unspecified and subtraction ignores Kind, so a local time is
        // measured as if it were UTC. A value one day past the epoch gives 86,400,000.
        DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        return (value - unixEpoch).TotalMilliseconds;
    }

    public static DateTime MsToDateTime(this double ms)
    {
        DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        return unixEpoch.AddMilliseconds(ms);
    }

    public static Transform ClearChildren(this Transform transform)
    {
        // Children are gathered first and destroyed afterwards. Destroy takes effect at the end of
        // the frame, so childCount stays the same until then.
        var childs = new List<GameObject>();

        foreach (Transform child in transform)
            childs.Add(child.gameObject);

        foreach (GameObject child in childs)
            UnityEngine.Object.Destroy(child);

        return transform;
    }

    public static Transform SetActiveChildren(this Transform transform, bool stateActive)
    {
        foreach (Transform child in transform)
            child.gameObject.SetActive(stateActive);

        return transform;
    }
    

    public static List<T> GetComponentsLevel1<T>(this GameObject gameObject)
    {
        List<T> components = new List<T>();
        
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            var component = gameObject.transform.GetChild(i).GetComponent<T>();
            // The Equals(null) check also drops Unity's fake-null objects for missing components.
            // Only direct children are searched, not the object itself or deeper levels.
            if (component != null && !component.Equals(null))
            {
                components.Add(component);
            }
        }

        return components;
    }
    
    public static void ChangeLayerIncludeChildren(this GameObject gameObject, int layer)
    {
        gameObject.layer = layer;
        // GetComponentsInChildren includes the object itself but skips inactive descendants, so
        // their layer is not changed.
        foreach (var child in gameObject.GetComponentsInChildren<Transform>())
        {
            child.gameObject.layer = layer;
        }
    }
}
