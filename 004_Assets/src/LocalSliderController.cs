/*
 * Cycles through four animal slides in random order, one every 10 seconds, loading each sprite
 * from Resources and its localized title. Once all four have been shown, the list is reshuffled
 * for the next round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JaltaBex.Shared.Bl.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LocalSliderController : MonoBehaviour
{
    public Image Image;
    public TextMeshProUGUI Text;
    private List<int> _numberList;
    private int _current;
    private const float Duration = 10f;

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        _numberList = new List<int>(){1,2,3,4};
        ShuffleTips();
        // The first slide shows here, and the loop shows the next one after each wait.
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
        // Entries are 1 to 4, giving paths Animals/animal1 to Animals/animal4 and keys
        // animal1.title to animal4.title.
        var i = _numberList[_current];
        Image.sprite = Resources.Load<Sprite>($"Animals/animal{i}");
        Text.text = JaltaBex.Client.LocaleManager.InstanceGetString($"animal{i}.title");
        _current++;
        // The reshuffle resets _current to 0 before the next call, so indexing never passes the
        // end; a new order can repeat the slide that was just shown.
        if (_current >= _numberList.Count) ShuffleTips();
    }

    private void ShuffleTips()
    {
        _current = 0;
        // Ordering by random keys gives a shuffled copy of the list.
        _numberList = _numberList.OrderBy(x=>RandomExtension.Rng.Next()).ToList();
    }
}
