using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour, on a host object kept across scenes.
/// </summary>
public static class Coroutiner
{
    private class Host : MonoBehaviour
    {
    }

    private static Host _host;

    private static Host HostObject
    {
        get
        {
            if (_host == null)
            {
                _host = new GameObject("Coroutiner").AddComponent<Host>();
                Object.DontDestroyOnLoad(_host.gameObject);
            }
            return _host;
        }
    }

    public static Coroutine StartCoroutine(IEnumerator routine)
    {
        return HostObject.StartCoroutine(routine);
    }

    public static void StopCoroutine(Coroutine routine)
    {
        if (routine != null)
            HostObject.StopCoroutine(routine);
    }
}

/// <summary>
/// A manager that is not a MonoBehaviour but runs coroutines through Coroutiner.
/// </summary>
public class BaseManager
{
    protected Coroutine StartCoroutine(IEnumerator routine)
    {
        return Coroutiner.StartCoroutine(routine);
    }

    protected void StopCoroutine(Coroutine routine)
    {
        Coroutiner.StopCoroutine(routine);
    }
}
