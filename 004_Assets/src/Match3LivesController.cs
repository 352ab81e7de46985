/*
 * Displays the player's match-3 lives in one of two modes: a life count with a countdown to the
 * next life, or an unlimited-lives icon with the booster's remaining time. Awake subscribes to
 * lives and booster change events, both of which route to UpdateLives, and Start draws the initial
 * state. Countdowns are driven by the game timer's OnPreTick event, which is hooked only on paths
 * that show a timer. OnDestroy removes all three subscriptions.
 */
using System;
using System.Linq;
using DG.Tweening;
using JaltaBex.Shared.Bl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static JaltaBex.Client.GameManager;

public class Match3LivesController : MonoBehaviour
{
    [SerializeField] private GameObject _livesImage;
    [SerializeField] private GameObject _unlimLivesImage;
    [SerializeField] private TextMeshProUGUI _timerText;
    [SerializeField] private TextMeshProUGUI _livesCountText;
    [SerializeField] private GameObject _timerBackGround;
    [SerializeField] private Animator _animator;
    [SerializeField] private Animator _animatorUnlim;

    private Match3 _match3;
    private Player _player;

    private void Awake()
    {
        _player = Instance.playerBl;
        _match3 = Instance.playerBl.Match3;
        _match3.OnLivesChange += OnLivesChangeHandler;
        _player.BoosterKeeper.OnBoostersChange += OnBoostersChangeHandler;
    }

    private void OnBoostersChangeHandler(BoosterKeeper obj)
    {
        UpdateLives();
    }


    private void OnEnable()
    {
        // Heartbeat is on while lives are below MaxLivesCount. Each animator is set only when it
        // is active and enabled.
        var isInMax = _match3.Lives >= _match3.MaxLivesCount;

        if (_animator.isActiveAndEnabled) _animator.SetBool("Heartbeat", isInMax == false);
        if (_animatorUnlim.isActiveAndEnabled) _animatorUnlim.SetBool("Heartbeat", true);
    }

    private void OnLivesChangeHandler(Match3 sender, int lives)
    {
        UpdateLives();
    }

    private void UnlimLivesEnable()
    {
        // Removing before adding keeps OnTickHandler subscribed once, however often this path
        // runs.
        Instance.gameTimer.OnPreTick -= OnTickHandler;
        Instance.gameTimer.OnPreTick += OnTickHandler;
        _timerText.gameObject.SetActive(true);
        _timerBackGround.SetActive(true);
        _unlimLivesImage.SetActive(true);
        _livesImage.SetActive(false);
        _animatorUnlim.SetBool("Heartbeat", true);
    }

    private void UpdateLives()
    {
        // The unlimited-life booster takes precedence over the normal life count.
        if (_player.BoosterKeeper.HasUnlimitedMatch3LifeBooster)
        {
            UnlimLivesEnable();
            return;
        }

        _livesCountText.text = _match3.Lives.ToString();
        _timerText.gameObject.SetActive(false);
        _timerBackGround.SetActive(false);
        _unlimLivesImage.SetActive(false);
        _livesImage.SetActive(true);
        var isInMax = _match3.Lives >= _match3.MaxLivesCount;
        _animator.SetBool("Heartbeat", isInMax == false);
        // At full lives no countdown is shown, so the tick hook is not added here.
        if (isInMax)
            return;

        Instance.gameTimer.OnPreTick -= OnTickHandler;
        Instance.gameTimer.OnPreTick += OnTickHandler;
        // Called once directly so the timer text is filled before the first tick arrives.
        OnTickHandler(Instance.gameTimer.currentDateTime);
        _timerText.gameObject.SetActive(true);
        _timerBackGround.SetActive(true);
    }

    private void OnTickHandler(DateTime currentTime)
    {
        if (_player.BoosterKeeper.HasUnlimitedMatch3LifeBooster)
        {
            // RemainingSeconds is Duration minus seconds since start. For example, a 3600 s
            // booster started 600 s ago gives 3000 s, shown as "50:00".
            var remainingTime = TimeSpan.FromSeconds(RemainingSeconds);

            Debug.Log("object:" + Math.Floor(remainingTime.TotalMinutes));
            // Total minutes are floored instead of using Minutes, so 90 remaining minutes show as
            // "90:00" rather than wrapping at the hour.
            _timerText.text = string.Format("{0:#00}:{1:00}",
                Math.Floor(remainingTime.TotalMinutes), remainingTime.Seconds);
            return;
        }

        // Nothing is drawn when no next-life time is set or that time has passed, so the text
        // keeps its last value.
        if (_match3.TimeToNextLive == null || _match3.TimeToNextLive < currentTime) return;
        var timeLeft = (TimeSpan) (_match3.TimeToNextLive - currentTime);
        // Formatting through a DateTime drops whole hours: a gap of 1 h 5 min 30 s shows "05:30".
        _timerText.text = new DateTime(timeLeft.Ticks).ToString("mm\\:ss");
    }

    private float ElapsedSeconds
    {
        get
        {
            // Uses the last Match3LifeBooster the keeper returns. With none, elapsed time is 0.
            var match3LifeBooster = _player.BoosterKeeper.Select<Match3LifeBooster>().LastOrDefault();
            if (match3LifeBooster == null) return 0;
            return (float) (Instance.gameTimer.currentDateTime -
                            match3LifeBooster.Action.StartTime).TotalSeconds;
        }
    }

    private float RemainingSeconds
    {
        get
        {
            var match3LifeBooster = _player.BoosterKeeper.Select<Match3LifeBooster>().LastOrDefault();
            if (match3LifeBooster == null) return 0;
            return match3LifeBooster.Action.Duration - ElapsedSeconds;
        }
    }

    private void Start()
    {
        UpdateLives();
    }

    private void OnDestroy()
    {
        _player.BoosterKeeper.OnBoostersChange -= OnBoostersChangeHandler;
        _match3.OnLivesChange -= OnLivesChangeHandler;
        _match3 = null;
        _player = null;
        Instance.gameTimer.OnPreTick -= OnTickHandler;
    }
}
