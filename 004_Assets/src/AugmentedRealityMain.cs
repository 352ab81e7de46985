using System;
using UnityEngine;

/// <summary>
/// The root of the augmented reality scene: it tells when the player catches the character.
/// </summary>
public class AugmentedRealityMain : MonoBehaviour
{
    public static event Action OnCatch;

    public void Catch()
    {
        OnCatch?.Invoke();
    }
}
