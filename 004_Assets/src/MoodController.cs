/*
 * Clickable booster indicator. Awake caches the player and the text's starting color and size.
 * While enabled, the component listens for booster value changes; its handler has an empty body. A
 * click plays a tap sound and opens the boosters window.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData;
using JaltaBex.Shared.StaticData.Types;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Player = JaltaBex.Shared.Bl.Player;

public class MoodController : MonoBehaviour, IPointerClickHandler
{
    public Animator RocketIconAnimator;

	public Color BoostTextColor;
    public float BoostTextSize;

    public TextMeshProUGUI koefTextField;
    private Player _player;
    Color _startTextColor;
    float _startTextSize;

    /// <summary>
    /// Awake runs before OnEnable, so _player is set before the subscription uses it.
    /// </summary>
    void Awake()
    {
        _player = GameManager.Instance.playerBl;
        _startTextColor = koefTextField.color;
        _startTextSize = koefTextField.fontSize;
        OnBoosterValueChangeHandler(null, null);
    }

    private void OnEnable()
    {
        _player.BoosterKeeper.OnBoostersValueChange += OnBoosterValueChangeHandler;
        // An immediate call refreshes the display on each enable, without waiting for an event.
        OnBoosterValueChangeHandler(null, null);
    }

    private void OnDisable()
    {
        // Unsubscribing on disable pairs with OnEnable, so re-enabling never doubles the handler.
        _player.BoosterKeeper.OnBoostersValueChange -= OnBoosterValueChangeHandler;
    }

    private void OnBoosterValueChangeHandler(BoosterKeeper arg1, BoosterValue value)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SoundManager.PlaySound("global_tap");
        WindowsStorage.ShowWindow<WindowBoostersController>(false).Init();
    }
}
