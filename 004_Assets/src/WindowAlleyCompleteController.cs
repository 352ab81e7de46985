/*
 * Alley-complete window that starts hidden and logs an analytics event on Awake. Init waits the
 * given delay, shows the window, then closes it two seconds later, so a delay of 1 closes it 3
 * seconds after Init.
 */
using System.Collections;
using JaltaBex.Client;
using TMPro;
using UnityEngine;

public class WindowAlleyCompleteController : AnimWindowController
{
    public TextMeshProUGUI DescText;
    public GameObject Window;

    private const float WaitSeconds = 2f;

    protected override void Awake()
    {
        base.Awake();
        Window.SetActive(false);
        AnalyticService.SendEvent("AlleyComplete");
    }

    public void Init(float time)
    {
        StartCoroutine(ShowWindow(time));
    }

    private IEnumerator ShowWindow(float time)
    {
        yield return new WaitForSeconds(time);

        Window.SetActive(true);

        StartCoroutine(HideTasks());
    }

    private IEnumerator HideTasks()
    {
        yield return new WaitForSeconds(WaitSeconds);

        Close(true);
    }
}
