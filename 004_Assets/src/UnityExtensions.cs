using System;
using System.Collections;
using UnityEngine;

public static class UnityExtensions
{
    /// <summary>
    /// The whole texture as a sprite, pivoted at its centre.
    /// </summary>
    public static Sprite ToSprite(this Texture2D texture)
    {
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
    }

    /// <summary>
    /// Runs the action delay seconds later, unless the behaviour's object is gone or inactive by
    /// then.
    /// </summary>
    public static Coroutine After(this MonoBehaviour behaviour, float delay, Action action)
    {
        return behaviour.StartCoroutine(Later(new WaitForSeconds(delay), action));
    }

    /// <summary>
    /// Runs the action on the next frame.
    /// </summary>
    public static Coroutine NextFrame(this MonoBehaviour behaviour, Action action)
    {
        return behaviour.StartCoroutine(Later(null, action));
    }

    private static IEnumerator Later(object wait, Action action)
    {
        yield return wait;
        action();
    }
}
