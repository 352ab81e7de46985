/*
 * Drives the garden screen: Start takes the player's gardener and shows its current garden, and
 * Initialize can later swap in another garden. Initialize detaches from the old garden's events,
 * rebuilds the UI and loads the garden prefab into the scroll view, then, for an available garden
 * only, binds slots and subscribes. Slot clicks go to OnSlotClick, which plants, grows or waters
 * through the gardener by the slot's phase, and the garden's events update slot icons.
 */
using System;
using System.Collections;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData.Constants;
using UnityEngine;
using UnityEngine.UI;

public class GardenController : MonoBehaviour
{
    [SerializeField] 
    private GardenUiController _uiController;

    [SerializeField] 
    private Transform _gardenContainer;

    [SerializeField] 
    private ScrollRect _gardenScrollRect;

    private Gardener _blGardener;
    private JaltaBex.Shared.Bl.Garden _blGarden;

    private GardenSlots _gardenSlots;

    public void Initialize(JaltaBex.Shared.Bl.Garden garden)
    {
        // Runs before _blGarden is replaced, so handlers leave the old garden and not the new one.
        Unsubscribe();

        _blGarden = garden;

        _uiController.Initialize(_blGardener, _blGarden);
        ClearGarden();
        InstantiateGarden();

        // An unavailable garden still gets its prefab, but no slot bindings and no event handlers.
        if (!_blGarden.IsAvailable)
            return;

        DrawSlots();
        Subscribe();
    }

    private void Start()
    {
        _blGardener = GameManager.Instance.playerBl.Gardener;
        Initialize(_blGardener.CurrentGarden);
    }

    private void ClearGarden()
    {
        if (_gardenSlots != null)
        {
            Destroy(_gardenSlots.gameObject);
        }
    }

    private void InstantiateGarden()
    {
        AssetsLoader.LoadAsset("gardens", _blGarden.Id, prefab =>
        {
            var go = Instantiate(prefab, _gardenContainer, false);
            _gardenSlots = go.GetComponent<GardenSlots>();
            
            _gardenScrollRect.content = _gardenSlots.GetComponent<RectTransform>();
        });
    }

    private void DrawSlots()
    {
        if (_gardenSlots == null)
            return;

        foreach (var gardenSlot in _blGarden.Slots)
        {
            // Slot numbers index the prefab's list; numbers above its count are skipped, and the
            // if below skips missing entries through Unity's bool conversion.
            if(gardenSlot.Number > _gardenSlots.Slots.Count) continue;

            var slot = _gardenSlots[gardenSlot.Number];
            if (slot)
                slot.Initialize(gardenSlot, OnSlotClick);
        }
    }

    private void OnNeedsWateringPlantsEvent(object sender, EventArgs eventArgs)
    {
        if (_gardenSlots == null)
            return;

        // Every slot is flagged; SetNeedWatering itself keeps the icon hidden on empty slots.
        foreach (var slot in _gardenSlots.Slots)
        {
            slot.SetNeedWatering(true);
        }
    }

    private void OnSlotClick(GardenSlotController gardenSlot)
    {
        switch (gardenSlot.Phase)
        {
            case GardenSlotPhases.Empty:
                Plant(gardenSlot);
                GlobalsController.Instance.AnalyticService.SendEvent("GardenPlant");
                // Horizontal scrolling is paused for a second after a plant click.
                StartCoroutine(PauseScroll());
                break;
            
            case GardenSlotPhases.Plotlet:
                _blGardener.Grow(_blGarden, gardenSlot.Number);
                GlobalsController.Instance.AnalyticService.SendEvent("GardenGrow");
                // The reward window is opened with the slot's reward before TakeReward runs, then
                // the watering animation redraws the slot.
                WindowsStorage.ShowWindow<WindowGardenGatherInfo>(false).Init(gardenSlot.BlSlot.Reward, null);
                _blGardener.TakeReward(_blGarden.Id, gardenSlot.Number);
                gardenSlot.Watering();
                break;
            
            case GardenSlotPhases.Plant:
                // A plant slot reacts only when it needs watering; otherwise the click does
                // nothing.
                if (gardenSlot.BlSlot.NeedWatering)
                {
                    _blGardener.Watering(_blGarden.Id, gardenSlot.Number);
                    GlobalsController.Instance.AnalyticService.SendEvent("GardenWatering");
                    WindowsStorage.ShowWindow<WindowGardenGatherInfo>(false).Init(gardenSlot.BlSlot.Reward, null);
                    _blGardener.TakeReward(_blGarden.Id, gardenSlot.Number);
                    gardenSlot.Watering();
                }
                break;
            
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private IEnumerator PauseScroll()
    {
        _gardenScrollRect.horizontal = false;
        yield return new WaitForSeconds(1);
        _gardenScrollRect.horizontal = true;
    }

    private void OnPlanted(object sender, EventArgs eventArgs)
    {
        var slot = _blGarden.CurrentSlot;
        // SetCanPlant shows the icon only if that slot is still empty.
        _gardenSlots[slot.Number].SetCanPlant(true);
    }

    private void Plant(GardenSlotController gardenSlot)
    {
        PricePack growPrice = GameManager.Instance.staticStorage.StaticData.Gardener.GrowPrice.ToDto();
        // Without enough for the static grow price, the click silently plants nothing.
        if (!GameManager.Instance.playerBl.Steward.EnoughtTo(growPrice))
            return;

        _blGardener.Plant(_blGarden, gardenSlot.Number);
        // Redraw is handed to the effect as its callback, so the slot's graphics are rebuilt when
        // the effect calls it.
        _uiController.InstantiateSeedFx(gardenSlot.transform, gardenSlot.Redraw);
    }

    private void Subscribe()
    {
        if (_blGarden == null)
            return;

        _blGarden.OnNeedsWateringPlant += OnNeedsWateringPlantsEvent;
        _blGarden.OnPlanted += OnPlanted;
    }
    
    private void Unsubscribe()
    {
        if (_blGarden == null)
            return;

        _blGarden.OnNeedsWateringPlant -= OnNeedsWateringPlantsEvent;
        _blGarden.OnPlanted -= OnPlanted;
    }

    private void OnDestroy()
    {
        // Detaches from the garden so its events no longer reach this destroyed component.
        Unsubscribe();
    }
}
