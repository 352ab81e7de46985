/*
 * Celebration window for a completed alley: it collects the emotions matching a subtype, picks one
 * of two characters and shows a localized phrase containing the player's nickname. The static
 * character id persists across windows, so the first window picks at random and each later one
 * switches to the other character. Clicking runs the optional callback and closes the window;
 * during a tutorial this happens straight away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JaltaBex.Client;
using JaltaBex.Shared.StaticData;
using JaltaBex.Shared.StaticData.Types;
using TMPro;
using UnityEngine;

public class WindowAlleyCompleteAnimController : BaseWindowController
{
    public TextMeshProUGUI SqurrelText;
    public TextMeshProUGUI KungFuText;

    public GameObject MessageSqurrel;
    public GameObject Squrrel;
    public GameObject KungFu;

    enum CharId
    {
        Squrrel = 0,
        KungFu = 1
    }

    /// <summary>
    /// Static, so it is shared by all instances; -1 means no character has been shown yet.
    /// </summary>
    private static int _currentCharId = -1;

    private System.Action _callback;
    private List<Emotion> _emotions;

    public void Init(StaticSubtypes subType, Action callback = null)
    {
        AnalyticService.SendEvent("HillComplete");

        _emotions = new List<Emotion>();
        foreach (Emotion emotion in GameManager.Instance.staticStorage.StaticData.Emotions)
        {
            if (emotion.IsSubtypeOf(subType))
            {
                _emotions.Add(emotion);
            }
        }

        _callback = callback;

        if (_currentCharId == -1)
        {
            // Range with int arguments excludes the upper bound, so this yields 0 or 1.
            _currentCharId = UnityEngine.Random.Range(0, 2);
        }
        else
        {
            _currentCharId = _currentCharId == 0 ? 1 : 0;
        }

        SetCharacter(_currentCharId);

        if (TutorialController.IsShowing)
            OnClick ();
    }

    private void SetCharacter(int id)
    {
        switch ((CharId) id)
        {
            case CharId.Squrrel:
                StartCoroutine(ShowSqurrel());
                break;
            case CharId.KungFu:
                StartCoroutine(ShowKungFu());
                break;
            default:
                StartCoroutine(ShowSqurrel());
                break;
        }
    }

    private string GetText()
    {
        // With no emotions the index is 0 and the method throws. Otherwise the localized text gets
        // the nickname as its first format argument.
        int emotionIndex = UnityEngine.Random.Range(0, _emotions.Count);

        if (_emotions.Count != 0)
        {
            return string.Format(LocaleManager.InstanceGetString(_emotions[emotionIndex].Id),
                GameManager.Instance.playerBl.Nickname);
        }
        else
        {
            throw new Exception("no Emotions in alleyComplete");
        }
    }

    private IEnumerator ShowKungFu()
    {
        KungFuText.text = GetText();
        KungFu.SetActive(true);
        yield return new WaitForSeconds(1f);
    }

    private IEnumerator ShowSqurrel()
    {
        SqurrelText.text = GetText();
        Squrrel.SetActive(true);

        yield return new WaitForSeconds(1f);

        // The speech bubble appears one second after the squirrel itself.
        MessageSqurrel.SetActive(true);
    }

    public void OnClick()
    {
        if (_callback != null)
        {
            _callback();
        }

        Close();
    }

    public override void Dispose()
    {
        MessageSqurrel.SetActive(false);
        Squrrel.SetActive(false);
        KungFu.SetActive(false);
        _emotions = null;
    }
}
