/*
 * Shows one grow booster's countdown, bonus value and progress bar, and destroys itself once the
 * booster's action has run out. Init hooks the shared game timer's post-tick event, and each tick
 * recomputes the remaining time from the timer clock and the action's start time.
 */
using System;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using TMPro;
using UnityEngine;

public class BoosterItemController : MonoBehaviour
{
    public ProgressLineController ProgressLine;

    public TextMeshProUGUI ValueText;
    public TextMeshProUGUI TimeText;
    private GrowBooster _booster;

    public void Init(GrowBooster booster)
    {
        _booster = booster;

        // Removing the handler before adding it keeps a single subscription if Init is called
        // again.
        GameManager.Instance.gameTimer.OnPostTick -= OnTickHandler;
        GameManager.Instance.gameTimer.OnPostTick += OnTickHandler;

        OnTickHandler(GameManager.Instance.gameTimer.currentDateTime);
    }

    private void OnTickHandler(DateTime currentTime)
    {
        if (RemainingSeconds <= 0)
        {
            Clear();
            Destroy(gameObject);
            return;
        }

        var timeSpan = TimeSpan.FromSeconds(RemainingSeconds);
        TimeText.text = new DateTime(timeSpan.Ticks).ToString("mm\\:ss");
        ValueText.text = "+" + _booster.Value.ToStringMin();
        // The bar holds the remaining share of the booster duration, e.g. 30 of 60 seconds left
        // gives 0.5.
        ProgressLine.setPercValue(RemainingSeconds / _booster.Duration);
    }

    private void Clear()
    {
        GameManager.Instance.gameTimer.OnPostTick -= OnTickHandler;
        _booster = null;
    }

    private float ElapsedSeconds =>
        (Single) (GameManager.Instance.gameTimer.currentDateTime - _booster.Action.StartTime).TotalSeconds;

    private float RemainingSeconds => _booster.Action.Duration - ElapsedSeconds;

    private void OnDestroy()
    {
        Clear();
    }
}
