/*
 * Drives a gate window's open and close animations and signals when they finish. CloseGate creates
 * the window through WindowsStorage if none is held, and OpenGate needs that window to exist. Each
 * call stops any pending open or close wait before starting its own, so only one wait coroutine is
 * live. After an open completes, OpenGateEvent fires and, by default, the window is force-closed
 * and released.
 */
using System.Collections;
using UnityEngine;

public class GateController : MonoBehaviour {

    /// <summary>
    /// Static, so listeners hear a finished open from any GateController; the empty default lets it
    /// be raised without a null check.
    /// </summary>
    public static event System.Action OpenGateEvent = () => { };

    WindowGateController _windowGateController;
    Coroutine _openGateCoroutine, _closeGateCoroutine;


    public Coroutine OpenGate(bool destroyAfterOpen = true, System.Action completeHandler = null)
    {
        if (_windowGateController != null)
        {
            // An open that is already done or under way is refused, and the caller gets null
            // instead of a coroutine.
            if (!_windowGateController.isOpened && !_windowGateController.isOpening)
            {
                Clear();
                _windowGateController.OpenGate(completeHandler);
                return _openGateCoroutine = StartCoroutine(OpenGateEnumerator(destroyAfterOpen));
            }
            else
            {
                Debug.LogError("GateController / OpenGate | isOpened: " + _windowGateController.isOpened + " | isOpening: " + _windowGateController.isOpening);
                return null;
            }
        }
        else
        {
            Debug.LogError("GateController / OpenGate | _windowGateController == null");
            return null;
        }
    }

    IEnumerator OpenGateEnumerator(bool destroyAfterOpen = true)
    {
        yield return new WaitWhile(()=> !_windowGateController.isOpened);
        Clear();
        if (destroyAfterOpen)
        {
            // Force-closing and dropping the window means the next OpenGate fails until CloseGate
            // creates a new one.
            _windowGateController.CloseForce();
            _windowGateController = null;
        }
        OpenGateEvent();
    }

    public Coroutine CloseGate(System.Action completeHandler = null)
    {
        if (_windowGateController == null)
        {
            _windowGateController = WindowsStorage.OpenWindowGate();
        }

        if (!_windowGateController.isClosed && !_windowGateController.isClosing)
        {
            Clear();
            _windowGateController.CloseGate(completeHandler);
            return _closeGateCoroutine = StartCoroutine(CloseGateEnumerator());
        }
        else
        {
            Debug.LogError("GateController / CloseGate | isClosed: " + _windowGateController.isClosed + " | isClosing: " + _windowGateController.isClosing);
            return null;
        }
    }

    IEnumerator CloseGateEnumerator()
    {
        yield return new WaitWhile(() => !_windowGateController.isClosed);
        Clear();
    }

    void Clear()
    {
        if (_closeGateCoroutine != null)
        {
            StopCoroutine(_closeGateCoroutine);
            _closeGateCoroutine = null;
        }
        if (_openGateCoroutine != null)
        {
            StopCoroutine(_openGateCoroutine);
            _openGateCoroutine = null;
        }
    }
}
