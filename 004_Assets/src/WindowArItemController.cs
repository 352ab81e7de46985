/*
 * Component whose Start and Update have empty bodies, so it adds no behaviour to its object.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class WindowArItemController : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
