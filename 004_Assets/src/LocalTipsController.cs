/*
 * Shows localized eco slogans one at a time, every 5 seconds, in shuffled order, and reshuffles
 * after each full round. Init collects every default locale key that contains eco_slogan. ReInit
 * restarts from a fresh order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JaltaBex.Shared.Bl.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LocalTipsController : MonoBehaviour
{
    public TextMeshProUGUI TipsText;
    private List<string> _tips ;
    private int _currentTip;
    private const float Duration = 5f;

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        _tips = new List<string>();
        // Contains matches the text anywhere in the key, and ShowTip needs at least one match
        // because it indexes the list directly.
        foreach (var localeKey in JaltaBex.Client.LocaleManager.instance.DefaultLocaleKeys)
        {
            if(localeKey.Contains("eco_slogan")) _tips.Add(localeKey);
        }
        ShuffleTips();
        // The first tip shows here, and the loop shows the next one after each wait.
        ShowTip();
        StartCoroutine(ShowTips());
    }

    private IEnumerator ShowTips()
    {
        while (true)
        {
            yield return new WaitForSeconds(Duration);
            ShowTip();
        }
    }

    private void ShowTip()
    {
        TipsText.text = JaltaBex.Client.LocaleManager.InstanceGetString(_tips[_currentTip]);
        _currentTip++;
        // After the last tip the list is reshuffled, so the index is back at 0 before the next
        // call.
        if (_currentTip >= _tips.Count) ShuffleTips();
    }

    /// <summary>
    /// Starts the tips over in a new order.
    /// </summary>
    public void ReInit()
    {
        ShuffleTips();
        ShowTip();
    }

    private void ShuffleTips()
    {
        _currentTip = 0;
        _tips = _tips.OrderBy(x=>RandomExtension.Rng.Next()).ToList();
    }
}
