/*
 * Draws one garden slot from its business-layer slot and turns clicks into a callback. Initialize
 * clears the old graphics, stores the slot, callback and phase, builds the visuals for the phase
 * and sets the watering icon; Redraw rebuilds only after the phase has changed. The can-plant icon
 * only shows on empty slots and the watering icon only on non-empty ones, and locked or unbound
 * slots ignore clicks.
 */
using System;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData;
using JaltaBex.Shared.StaticData.Constants;
using UnityEngine;
using UnityEngine.EventSystems;
using GardenSlot = JaltaBex.Shared.Bl.GardenSlot;

[RequireComponent(typeof (RectTransform))]
public class GardenSlotController : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private GameObject _canPlantIcon;
    
    [SerializeField]
    private GameObject _needWateringIcon;

    [SerializeField]
    private GardenWateringCan _wateringCan;

    [SerializeField]
    private Transform _flowerContainer;

    private GardenSlot _blSlot;
    private Action<GardenSlotController> _onClick;
    private GardenSlotPhases _lastPhase;

    private GameObject _flowerGo;

    public int Number
    {
        get { return _blSlot.Number; }
    }

    public GardenSlot BlSlot
    {
        get { return _blSlot; }
    }

    public GardenSlotPhases Phase
    {
        // An unbound controller reports Empty.
        get { return _blSlot != null ? _blSlot.Phase : GardenSlotPhases.Empty; }
    }

    public void Initialize(GardenSlot blSlot, Action<GardenSlotController> onClick)
    {
        ClearGraphics();

        _blSlot = blSlot;
        _onClick = onClick;
        _lastPhase = blSlot.Phase;

        InternalInitialize();
    
        SetNeedWatering(_blSlot.NeedWatering);
    }

    public void WaterIconClick()
    {
        // Same path as a tap, so lock and binding checks apply; the event data is not read.
        OnPointerClick(null);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_blSlot == null)
            return;
    
        if (_blSlot.IsLock)
        {
            return;
        }
        if (_onClick != null)
            _onClick(this);
    }

    public void Redraw()
    {
        // _lastPhase is set only after the rebuild, so a second Redraw with no phase change does
        // nothing.
        if (_lastPhase == _blSlot.Phase)
            return;
    
        ClearGraphics();
        InternalInitialize();
        _lastPhase = _blSlot.Phase;
    }

    public void SetCanPlant(bool value)
    {
        if (_blSlot == null)
            return;
    
        _canPlantIcon.SetActive(_blSlot.Phase == GardenSlotPhases.Empty && value);
    }

    public void SetNeedWatering(bool value)
    {
        if (_blSlot == null)
            return;
    
        _needWateringIcon.SetActive(_blSlot.Phase != GardenSlotPhases.Empty && value);
    }

    public void Watering()
    {
        if (_blSlot == null || _blSlot.Phase == GardenSlotPhases.Empty)
            return;
        
        _needWateringIcon.SetActive(false);
    
        // Redraw is handed to the can as its callback, so the slot's graphics follow any phase
        // change when it is called.
        _wateringCan.Play(Redraw);
    }

    private void InternalInitialize()
    {
        if (_blSlot == null)
            return;
    
        switch (_blSlot.Phase)
        {
            case GardenSlotPhases.Empty:
                if (!_blSlot.IsLock)
                {
                    _canPlantIcon.SetActive(true);
                }
                break;

            case GardenSlotPhases.Plotlet:
                // The watering icon is set inside the callback, so only when a prefab has arrived;
                // a null prefab leaves the slot bare.
                AssetsLoader.LoadAsset("gardens", "Plotlet", prefab =>
                {
                    if (prefab != null)
                    {
                        _flowerGo = Instantiate(prefab, _flowerContainer, false);
                        SetNeedWatering(true);
                    }
                });
                break;

            case GardenSlotPhases.Plant:
                // The plant figure's asset name is the slot's PlotId.
                AssetsLoader.LoadAsset("gardens", _blSlot.PlotId, prefab =>
                {
                    if (prefab != null)
                        _flowerGo = Instantiate(prefab, _flowerContainer, false);
                });
                break;

            default:
                // Any phase other than the three above throws.
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Both icons are hidden and the can reset before each rebuild, so InternalInitialize starts
    /// from a bare slot.
    /// </summary>
    private void ClearGraphics()
    {
        _canPlantIcon.SetActive(false);
        _needWateringIcon.SetActive(false);

        _wateringCan.Reset();
    
        if (_flowerGo != null)
        {
            Destroy(_flowerGo);
        }
    }

    private GameObject InstantiatePrefab(string prefabPath)
    {
        // Returns null when Resources has no GameObject at that path; otherwise the copy goes
        // under _flowerContainer.
        var prefab = Resources.Load<GameObject>(prefabPath);
        if (prefab == null)
            return null;

        return Instantiate(prefab, _flowerContainer, false);
    }
}
