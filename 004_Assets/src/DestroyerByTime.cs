/*
 * Destroys its GameObject destroyDelayTime seconds after Start, half a second by default.
 */
using System;
using UnityEngine;
using Random = System.Random;

public class DestroyerByTime : MonoBehaviour
{
    public float destroyDelayTime = 0.5f;
    
    private void Start()
    {
        Destroy(gameObject, destroyDelayTime);
    }
}
