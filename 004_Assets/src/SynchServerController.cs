using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using UnityEngine;

/// <summary>
/// Empty component; it does nothing at runtime.
/// </summary>
public class SynchServerController : MonoBehaviour
{
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
