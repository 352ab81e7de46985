/*
 * Drives the garden screen's UI. Initialize binds a gardener, a garden and the player's wallet,
 * shows the garden's id and the seed count, and animates the growth bar. It then subscribes to the
 * wallet's seed changes and the garden's watering event so both displays refresh themselves.
 * Picking a garden in the list window hands it to the garden controller. OnDestroy drops the
 * subscriptions.
 */
using DG.Tweening;

using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Dto.Entity;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using TMPro;

using UnityEngine;
using UnityEngine.UI;
using Action = System.Action;
using Garden = JaltaBex.Shared.Bl.Garden;
using GardenSlot = JaltaBex.Shared.Bl.GardenSlot;

public class GardenUiController : MonoBehaviour
{
    [SerializeField] private GardenController _gardenController;
    [SerializeField] private Image _progressFill;
    [SerializeField] private TextMeshProUGUI _name;
    [SerializeField] private Image _seedIcon;
    [SerializeField] private AnimResController _seedAnimateController;
    [SerializeField] private TextMeshProUGUI _seedAmount;
    [SerializeField] private float _seedFxDuration;

    private Gardener _blGardener;
    private Garden _blGarden;
    private Wallet _blWallet;

    public void Initialize(Gardener blGardener, Garden blGarden)
    {
        // Detaches handlers from the previously bound wallet and garden before the fields are
        // overwritten, so re-initializing with another garden leaves no stale subscription calling
        // into this object.
        Unsubscribe();

        _blGardener = blGardener;
        _blGarden = blGarden;
        _blWallet = GameManager.Instance.playerBl.Wallet;

        _name.text = blGarden.Id;
        _seedAmount.text = _blWallet.Seeds.ToString(CultureInfo.InvariantCulture);
        RecalculateProgress();

        Subscribe();
    }

    public void ExitToAlley()
    {
        GlobalsController.Instance.sceneChangerController.GardenToAlley();
    }

    public void ShopClick()
    {
        WindowsStorage.ShowWindow<WindowShopController>().Init();
    }
    public void ShowGardensListWindow()
    {
        WindowsStorage.ShowWindow<WindowGardensMenuController>().Init(_blGardener.Gardens.ToList(), OnWindowGardensListItemClick);
    }

    public void InstantiateSeedFx(Transform destinationPoint, Action onComplete = null)
    {
        _seedAnimateController.PlayCollectAnimation(destinationPoint, onComplete);
    }

    public void SetSeedCount(int value)
    {
        _seedAmount.text = value.ToString();
    }

    private void RecalculateProgress()
    {
        float progressFillAmount = 0f;
        // Counts slots in the Plant phase as grown, e.g. 3 of 12 slots gives a fill of 0.25.
        List<GardenSlot> grownSlots = _blGarden.Slots.FindAll(slot => slot.Phase == GardenSlotPhases.Plant);
        // A nonzero grown count implies at least one slot, so the division below never divides by
        // zero; an empty garden keeps a fill of 0.
        if (grownSlots.Count > 0)
        {
            progressFillAmount = (float)grownSlots.Count / _blGarden.Slots.Count;
        }

        // Tweens the bar over one second instead of setting it instantly.
        _progressFill.DOFillAmount(progressFillAmount, 1f);
    }

    private void OnWindowGardensListItemClick(Garden blGarden)
    {
        _gardenController.Initialize(blGarden);
    }

    private void OnSeedCountChange(Wallet wallet, float f)
    {
        // Ignores both arguments and reads the seed total from the bound wallet.
        _seedAmount.text = _blWallet.Seeds.ToString(CultureInfo.InvariantCulture);
    }

    private void OnGardenWatering(object sender, EventArgs eventArgs)
    {
        RecalculateProgress();
    }

    private void Subscribe()
    {
        if (_blWallet != null) _blWallet.OnSeedsChange += OnSeedCountChange;
        if (_blGarden != null) _blGarden.OnWatering += OnGardenWatering;
    }

    private void Unsubscribe()
    {
        if (_blWallet != null) _blWallet.OnSeedsChange -= OnSeedCountChange;
        if (_blGarden != null) _blGarden.OnWatering -= OnGardenWatering;
    }

    private void OnDestroy()
    {
        Unsubscribe();
    }
}
