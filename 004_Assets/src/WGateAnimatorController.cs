/*
 * Relays CloseComplete and OpenComplete calls to the assigned WindowGateController, which updates
 * its gate state and notifies listeners.
 */
using UnityEngine;

public class WGateAnimatorController : MonoBehaviour
{
    public WindowGateController WindowGateController;

    public void CloseComplete()
    {
        WindowGateController.CloseComplete();
    }

    public void OpenComplete()
    {
        WindowGateController.OpenComplete();
    }
}
