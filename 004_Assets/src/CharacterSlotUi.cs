/*
 * Shows short-lived emotion bubbles for one zoo slot's character. Initialize binds the component
 * to a slot, resets its state, re-subscribes to the game timer, and sorts the static emotion list
 * into an interactive pool and a feed pool for that slot's character. Click and OnFeed each pick a
 * random emotion from their pool, show it as text or an icon, and start a timed coroutine that
 * hides it. Every display first clears the previous one, so only one bubble and one hide timer are
 * live at a time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Bl.Characters;
using JaltaBex.Shared.StaticData;
using JaltaBex.Shared.StaticData.Types;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Character = JaltaBex.Shared.Bl.Characters.Character;

public class CharacterSlotUi : MonoBehaviour
{
    public Sprite RedSprite;
    public Sprite YeellowSprite;
    public Sprite GreenSprite;

    public Sprite RedSmile;
    public Sprite YeellowSmile;
    public Sprite GreenSmile;

    public Image ProgressImage;
    public Image SmileImage;
    
    [SerializeField] private GameObject _emotionIconContainer;
    [SerializeField] private SpriteRenderer _emotionIcon;
    [SerializeField] private GameObject _emotionTextContainer;
    [SerializeField] private TextMeshProUGUI _emotionText;
    [SerializeField] private Transform _coinContainer;
    
    /// <summary>
    /// Handle of the pending hide timer. It is stopped whenever a new emotion is shown, so an older
    /// timer cannot hide the new one early.
    /// </summary>
    private Coroutine _clearIconsCoroutine;

    private List<Emotion> _availableFeedEmotions = new List<Emotion>();
    private List<Emotion> _availableInteractiveEmotions = new List<Emotion>();

    private const float _emotionLifetime = 2f;

    private Slot _blSlot;
    private Character _character;

    public void Initialize(Slot blSlot)
    {
        // Empties both pools so that re-initializing for another slot does not keep the previous
        // character's emotions.
        Clear();

        // Unsubscribing first means repeated Initialize calls leave a single timer handler rather
        // than one per call.
        Unsubscribe();
        _blSlot = blSlot;
        Subscribe();

        _character = GameManager.Instance.playerBl.Zoo[_blSlot.CurrentOption];

        // Runs the tick handler once with the current time instead of waiting for the next timer
        // tick.
        GameTimerOnOnTick(GameManager.Instance.gameTimer.currentDateTime);

        foreach (var emotion in GameManager.Instance.staticStorage.StaticData.Emotions)
        {
            if (emotion.IsSubtypeOf(StaticSubtypes.Slot | StaticSubtypes.InteractiveEmotion))
            {
                // An empty Actors array makes the emotion available to every character; otherwise
                // the slot's current option must be listed. Because of the else-if, an emotion
                // that passes both subtype checks lands only in the interactive pool.
                if (emotion.Actors.Length == 0 || emotion.Actors.Contains(_blSlot.CurrentOption))
                    _availableInteractiveEmotions.Add(emotion);
            }
            else if (emotion.IsSubtypeOf(StaticSubtypes.Slot | StaticSubtypes.ByeeEmotion))
            {
                if (emotion.Actors.Length == 0 || emotion.Actors.Contains(_blSlot.CurrentOption))
                    _availableFeedEmotions.Add(emotion);
            }
        }
    }

    public void Click()
    {
        if (_availableInteractiveEmotions.Count > 0)
        {
            ClearIcons();
            // Unity's integer Random.Range excludes the upper bound, so a pool of 3 yields index
            // 0, 1 or 2.
            var randomIndex = Random.Range(0, _availableInteractiveEmotions.Count);
            var randomEmotion = _availableInteractiveEmotions[randomIndex];

            _emotionTextContainer.SetActive(true);
            // The localized string may contain {0}, which is filled with the player's nickname.
            _emotionText.text = string.Format(LocaleManager.InstanceGetString(randomEmotion.Id),
                    GameManager.Instance.playerBl.Nickname);

            _clearIconsCoroutine = StartCoroutine(ClearIcons(_emotionLifetime));
        }
    }

    /// <summary>
    /// The feed button's handler: the feeding window for this slot's character.
    /// </summary>
    public void FeedClick()
    {
        WindowsStorage.ShowWindow<WindowFeedController>().Init(_blSlot.CurrentOption);
    }

    private void Clear()
    {
        _availableFeedEmotions.Clear();
        _availableInteractiveEmotions.Clear();
        ClearIcons();
    }

    private void ClearIcons()
    {
        if (_clearIconsCoroutine != null)
            StopCoroutine(_clearIconsCoroutine);

        _emotionIconContainer.SetActive(false);
        _emotionTextContainer.SetActive(false);
    }

    private IEnumerator ClearIcons(float delay, System.Action onComplete = null)
    {
        yield return new WaitForSeconds(delay);

        ClearIcons();
        onComplete?.Invoke();
    }

    private void Subscribe()
    {
        GameManager.Instance.gameTimer.OnTick += GameTimerOnOnTick;
    }

    private void GameTimerOnOnTick(System.DateTime currentTime)
    {
    }

    private void Unsubscribe()
    {
        GameManager.Instance.gameTimer.OnTick -= GameTimerOnOnTick;
    }

    private void OnFeed(object sender, System.EventArgs eventArgs)
    {
        ClearIcons();

        if (_availableFeedEmotions.Count <= 0)
            return;

        var randomIndex = Random.Range(0, _availableFeedEmotions.Count);
        var randomEmotion = _availableFeedEmotions[randomIndex];

        if (randomEmotion.IsSubtypeOf(StaticSubtypes.Emotion | StaticSubtypes.ImageEmotion))
        {
            // Image emotions are sprites loaded by emotion Id from the Hills/Icons resource
            // folder. If none is found, nothing is shown and no timer starts.
            var icon = Resources.Load<Sprite>("Hills/Icons/" + randomEmotion.Id);
            if (icon == null)
                return;
            _emotionIconContainer.SetActive(true);
            _emotionIcon.sprite = icon;

            _clearIconsCoroutine = StartCoroutine(ClearIcons(_emotionLifetime));
        }
        else if (randomEmotion.IsSubtypeOf(StaticSubtypes.Emotion | StaticSubtypes.TextEmotion))
        {
            _emotionTextContainer.SetActive(true);
            _emotionText.text = string.Format(LocaleManager.InstanceGetString(randomEmotion.Id),
                    GameManager.Instance.playerBl.Nickname);

            _clearIconsCoroutine = StartCoroutine(ClearIcons(_emotionLifetime));
        }
    }

    private void OnBecomeHungry(object sender, System.EventArgs eventArgs)
    {
        ClearIcons();
    }

    private void OnDestroy()
    {
        // Removes the timer handler so the game timer does not keep calling into a destroyed
        // component.
        Unsubscribe();
    }
}
