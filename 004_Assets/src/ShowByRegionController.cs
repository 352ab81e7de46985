/*
 * MonoBehaviour whose only callback, Awake, runs no statements.
 */
using UnityEngine;

public class ShowByRegionController : MonoBehaviour
{
    private void Awake()
    {
    }
}
