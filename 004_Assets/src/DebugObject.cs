/*
 * On Start, keeps this GameObject active only when JaltaBexProjectSettings.IsDebug is true.
 */
using UnityEngine;

public class DebugObject:MonoBehaviour
{
    private void Start()
    {
        gameObject.SetActive(JaltaBexProjectSettings.IsDebug);
    }
}
