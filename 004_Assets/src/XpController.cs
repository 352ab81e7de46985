/*
 * Fills a progress line from the completion of the current alley. Start captures the alley,
 * subscribes to its progress event, and draws the line once. OnDestroy unsubscribes from the same
 * alley.
 */
using System;
using Newtonsoft.Json;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.StaticData.Types;
using UnityEngine;
using UnityEngine.UI;
using JaltaBex.Shared.StaticData;
using Alley = JaltaBex.Shared.Bl.Alley;

public class XpController : MonoBehaviour
{
    public ProgressLineController progressLine;
    public TextController levelTextField;
    public TextController xpCurrentTextField;

    StaticStorage _staticStorage;
    Wallet _walletManager;
    Player _player;

    float _prevXp;
    float _currentXp;
    float _nextXp;

    Alley _alley;

    void Start()
    {
        var parkManager = GameManager.Instance.playerBl.ParkManager;
        _alley = parkManager.Current.CurrentAlley;

        _alley.Progress.OnProgressChanged += ProgressOnOnProgressChanged;

        // The initial call with null arguments draws the line at start; the handler ignores both
        // arguments.
        ProgressOnOnProgressChanged(null, null);
    }

    void ProgressOnOnProgressChanged(object sender, EventArgs eventArgs)
    {
		// CompletePercent runs from 0 to 100 and is scaled to 0 to 1, so 75 gives 0.75.
		progressLine.setPercValue(_alley.Progress.CompletePercent / 100f, true);
    }

    void xpChangeHandler(Wallet sender = null, float currentAmount = 0)
    {
        xpCurrentTextField.setText((int)_currentXp);
        // The fraction comes from the position within the current level's range: prev 100, current
        // 150, next 200 gives 0.5.
        var newValue = (_currentXp - _prevXp) / (_nextXp - _prevXp);
        progressLine.setPercValue(newValue, true);
    }

    void OnDestroy()
    {
        // The alley captured in Start is used here, so the handler leaves the same alley it
        // joined.
        _alley.Progress.OnProgressChanged -= ProgressOnOnProgressChanged;
    }
}
