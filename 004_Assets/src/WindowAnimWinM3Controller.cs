/*
 * Short win animation window: Init takes another window object, and after three seconds activates
 * that object and closes itself. Dispose drops the stored reference.
 */
using System.Collections;
using System.Collections.Generic;
using JaltaBex.Client;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WindowAnimWinM3Controller : BaseWindowController
{
    public TextMeshProUGUI CongracText;

    private const float WaitSeconds = 3f;

    private GameObject _window;

    public void Init(GameObject window)
    {
        _window = window;

        StartCoroutine(HideWindow());
    }

    private IEnumerator HideWindow()
    {
        yield return new WaitForSeconds(WaitSeconds);

        _window.SetActive(true);
        Close();
    }

    public override void Dispose()
    {
        _window = null;
    }
}
