/*
 * Intro window. On each enable, it waits for the end of the frame, forces the parent CanvasScaler
 * to match height, then shows KungFu after 1 second, Squrrel 4 seconds later and the message 1
 * second after that. Closing restores the scaler's earlier match value and runs the onClose
 * callback. The skip button skips the tutorial before closing. OpenGateEvent restarts the same
 * sequence, and Dispose unsubscribes it from GateController.OpenGateEvent.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WindowIntro : BaseWindowController {
    public GameObject MessageSqurrel;
    public GameObject Squrrel;
    public GameObject KungFu;
    public GameObject SkipTutorialButton;

    private System.Action _onClose;
    private CanvasScaler _canvasScaler;
    private float _prevScaleMatch;

    public void Initialize(System.Action onClose = null) {
        _onClose = onClose;
        AnalyticService.SendEvent("IntroWindowShow");
    }

    void OnEnable() {
        StartCoroutine(Show());
    }

    public void SkipTutorial() {
        TutorialController.Skip();
        // The override below restores the scaler and runs the close callback.
        Close();
    }

    public override void Dispose() {
        GateController.OpenGateEvent -= OpenGateEvent;
    }

    /// <summary>
    /// The base close runs first, then the scaler is restored, then the callback is invoked on
    /// every call.
    /// </summary>
    public override void Close() {
        base.Close();
        // Unity's bool conversion also treats a destroyed scaler as absent.
        if (_canvasScaler) {
            _canvasScaler.matchWidthOrHeight = _prevScaleMatch;
            _canvasScaler = null;
        }
        if (_onClose != null) {
            _onClose();
        }
    }

    private void OpenGateEvent() {
        StartCoroutine(Show());
    }

    private System.Collections.IEnumerator Show() {
        yield return new WaitForEndOfFrame();

        // The original match value is saved only when the scaler is first found, so later runs of
        // Show do not overwrite it with 1.
        if (_canvasScaler == null) {
            _canvasScaler = GetComponentInParent<CanvasScaler>();
            if (_canvasScaler != null) {
                _prevScaleMatch = _canvasScaler.matchWidthOrHeight;
                // A value of 1 makes the scaler follow screen height only.
                _canvasScaler.matchWidthOrHeight = 1;
            }
        }
        else {
            _canvasScaler.matchWidthOrHeight = 1;
        }
        // Counted from here, KungFu appears at 1 second, Squrrel at 5 seconds and the message at 6
        // seconds.
        yield return new WaitForSeconds(1);

        KungFu.SetActive(true);
        yield return new WaitForSeconds(4);

        Squrrel.SetActive(true);
        yield return new WaitForSeconds(1);

        MessageSqurrel.SetActive(true);
    }
}
