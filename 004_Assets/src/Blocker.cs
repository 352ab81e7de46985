/*
 * Starts a coroutine through Coroutiner that only waits for the given coroutine to finish, and
 * does nothing afterwards.
 */
using System.Collections;
using UnityEngine;

public class Blocker : MonoBehaviour
{
    public void BlockWhileLoad(Coroutine methodCoroutine)
    {

        Coroutiner.StartCoroutine(BlockWhileLoadEnumerator(methodCoroutine));
    }

    IEnumerator BlockWhileLoadEnumerator(Coroutine method)
    {
        yield return method;
    }

}
