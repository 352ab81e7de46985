/*
 * Drives a quest character popup: the character scales in, and after a 15-second wait it grows
 * slightly and shows a speech bubble with a localized line from a shuffled list of quest emotions.
 * Gate openings, tutorial show and close events and taps on the character trigger Show and Hide.
 * Show is suppressed while any tutorial step other than the hill-slot-window one is showing.
 * Tapping the character while another alley is displayed switches alley and sets a static flag, so
 * the next Show first scrolls to the current hill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.StaticData;
using JaltaBex.Shared.StaticData.Types;
using TMPro;
using UnityEngine;

public class QuestManagerController : MonoBehaviour
{
    public RectTransform CharCont;
    public RectTransform MessageCont;
    public TextMeshProUGUI Text;
    public AlleyController AlleyController;
    public GameObject NotificationIcon;

    private List<Emotion> _emotions;
    private int _currentEmotion;

    private const float Duration = 0.4f;
    private Coroutine _readyCoroutine;
    private const int QuestEmotionCooldown = 15;

    /// <summary>
    /// Static, so it is shared by all instances and outlives any single one across the alley
    /// change.
    /// </summary>
    private static bool _needToOpenWindow = false;

    public void OnClickCharacter()
    {
        Hide();
        var alley = GameManager.Instance.playerBl.ParkManager.Current.CurrentAlley;
        var viewer = GameManager.Instance.parkLocationViewer;
        if (alley.IsComingSoon)
        {
            Show();
            return;
        }

        if (viewer.currentAlley != alley)
        {
            viewer.ChangeToAlley(alley);
            GlobalsController.Instance.sceneChangerController.AlleyToAlley();
            // The alley switch plays a transition instead of showing now; the next Show call
            // consumes this flag.
            _needToOpenWindow = true;
        }
        else
        {
            AlleyController.ScrollToCurrentHill(Show);
        }
    }

    private void OnEnable()
    {
        GateController.OpenGateEvent += GateControllerOnOpenGateEvent;

        TutorialController.OnShow += TutorialControllerOnOnShow;
        TutorialController.OnClose += TutorialControllerOnOnClose;

        // Rebuilt on each enable from static data, keeping only emotions of the Quest subtype.
        _emotions = new List<Emotion>();
        foreach (var emotion in GameManager.Instance.staticStorage.StaticData.Emotions)
        {
            if (emotion.IsSubtypeOf(StaticSubtypes.Quest))
            {
                _emotions.Add(emotion);
            }
        }

        ShuffleEmotions();

        // Tutorial events fired while this was disabled were missed, so a step that is already
        // showing is applied now.
        if (TutorialController.IsShowing)
        {
            if (TutorialController.CurrentStepButtonType != null)
            {
                TutorialControllerOnOnShow(TutorialController.CurrentStepButtonType);
            }
        }
    }

    private void TutorialControllerOnOnClose()
    {
        Show();
    }

    private void TutorialControllerOnOnShow(TutorialButtonTypes? buttonType)
    {
        if (buttonType == TutorialButtonTypes.OpenHillSlotsWindow) return;
        Hide();
    }


    private void TutorialControllerOnOnShow(TutorialButtonTypes buttonType)
    {
        if (buttonType == TutorialButtonTypes.OpenHillSlotsWindow) return;
        Hide();
    }

    private void Hide()
    {
        MessageCont.gameObject.SetActive(false);
        CharCont.gameObject.SetActive(false);
        // Scale zero makes the next Show tween grow the character from nothing.
        CharCont.localScale = Vector3.zero;

        if (_readyCoroutine != null)
        {
            StopCoroutine(_readyCoroutine);
        }
    }

    private void GoToReady()
    {
        CharCont.DOScale(new Vector3(1.3f, 1.3f, 1f), Duration).
            OnComplete(ShowComplete);
    }

    private void Show()
    {
        if (TutorialController.IsShowing && TutorialController.CurrentStepButtonType != TutorialButtonTypes.OpenHillSlotsWindow)
        {
            return;
        }

        if (_needToOpenWindow)
        {
            // Cleared before scrolling so that the Show passed as the callback takes the normal
            // path.
            _needToOpenWindow = false;
            AlleyController.ScrollToCurrentHill(Show);
            return;
        }
        CharCont.gameObject.SetActive(true);
        CharCont.DOScale(new Vector3(1f, 1f, 1f), Duration);

        CheckIconNotification();

        // This handle lets Hide stop the pending ready animation; an earlier one is stopped first.
        if (_readyCoroutine != null)
        {
            StopCoroutine(_readyCoroutine);
        }
        _readyCoroutine = StartCoroutine(GoToReadyCarutine());
    }

    private void CheckIconNotification()
    {
        NotificationIcon.SetActive(false);

        if (TutorialController.IsShowing)
        {
            return;
        }

        var stars = GameManager.Instance.playerBl.Wallet.Stars;

        var alley = GameManager.Instance.playerBl.ParkManager.Current.CurrentAlley;
        // The icon shows only when the first price resource fits the wallet: 50 stars against a
        // first resource amount of 40 shows it, and a price with no resources never does.
        if (alley.CurrentHill.CurrentSlot.HasNextStage)
        {
            var priceResource = alley.CurrentHill.CurrentSlot.NextStage.Price.ToDto().Resources.
                FirstOrDefault();
            if (priceResource != null && stars >= priceResource.Amount)
            {
                NotificationIcon.SetActive(true);
            }
        }
    }

    public IEnumerator GoToReadyCarutine()
    {
        // QuestEmotionCooldown is used as seconds, so the character waits 15 seconds before
        // growing and speaking.
        yield return new WaitForSeconds(QuestEmotionCooldown);
        GoToReady();
    }


    private void GateControllerOnOpenGateEvent()
    {
        Show();
    }

    private void ShuffleEmotions()
    {
        _currentEmotion = 0;
        //Shuffle
        _emotions = _emotions.OrderBy(x => RandomExtension.Rng.Next()).ToList();
    }

    private void ShowComplete()
    {
        if (TutorialController.IsShowing)
        {
            return;
        }
        Text.text = LocaleManager.InstanceGetString(_emotions[_currentEmotion].Id);

        // Moving past the end reshuffles and restarts at 0: with 3 emotions, indexes 0, 1 and 2
        // are shown, then the list is reordered.
        _currentEmotion++;
        if (_currentEmotion >= _emotions.Count)
        {
            ShuffleEmotions();
        }

        // The bubble pops from zero width and height to full size, keeping z at 1.
        MessageCont.localScale = new Vector3(0f, 0f, 1f);
        MessageCont.gameObject.SetActive(true);
        MessageCont.DOScale(new Vector3(1f, 1f, 1f), Duration);
    }

    private void OnDisable()
    {
        // The events are static, so unsubscribing stops a disabled controller from still reacting
        // to them.
        GateController.OpenGateEvent -= GateControllerOnOpenGateEvent;

        TutorialController.OnShow -= TutorialControllerOnOnShow;
        TutorialController.OnClose -= TutorialControllerOnOnClose;
    }
}
