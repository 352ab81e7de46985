/*
 * Keeps a hill's on-screen slot views in step with a business-logic hill. Initialize binds the
 * hill and its alley controller, subscribes to availability and slot-change events, and
 * asynchronously loads one prefab per slot. Any slot change triggers Redraw, which rebuilds only
 * the slots whose shown option differs from the logic slot. PreviewSlotOption hides a real slot
 * and shows a loaded alternative in a separate container until DestroyPreview or the next redraw.
 * Awake must run before Initialize, because the preview container and the slot views are parented
 * to the cached transform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.StaticData;
using UnityEngine;
using UnityEngine.EventSystems;

public class Hill : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// RedrawColor skips null entries in this list.
    /// </summary>
    [SerializeField] private List<ColorController> _buildingFilterControllers;
    [SerializeField] private List<Animator> _uniqueAnimators;
    [SerializeField] private List<GameObject> _customObjects;
    
    /// <summary>
    /// Holds loaded views, at most one per slot number. Only load callbacks add to it, so while
    /// loads are pending it can hold fewer entries than the logic hill has slots.
    /// </summary>
    private readonly List<Slot> _slots = new List<Slot>();
    private Transform _transform;
    private Transform _previewSlotContainer;

    private JaltaBex.Shared.Bl.Hill _blHill;
    private AlleyHillController _alleyHillController;

    private const string _hillsResourcePath = "Hills/";

    public JaltaBex.Shared.Bl.Hill BlHill => _blHill;
    public string StaticId => _blHill.Id;

    public void Initialize(JaltaBex.Shared.Bl.Hill blHill, AlleyHillController alleyHillController)
    {
        // The container is made once and reused when the component is bound to another hill.
        if (_previewSlotContainer == null)
        {
            _previewSlotContainer = new GameObject("PreviewSlotContainer").transform;
            _previewSlotContainer.transform.SetParent(_transform, false);
        }

        if (_blHill != null)
        {
            _blHill.OnAvailable -= OnBlHillAvailable;
            // The old hill's slots are let go while _blHill still names it.
            ClearSlots();
        }

        if (_alleyHillController != null)
        {
            _alleyHillController.OnEnableStage.RemoveListener(PlayUniqueAnimation);
        }

        _blHill = blHill;
        _alleyHillController = alleyHillController;
        InternalInitialize();

        RedrawColor();

        // An unavailable hill waits for OnAvailable, which enables the custom objects and applies
        // colors. An available hill enables its custom objects at once.
        if (!_blHill.IsAvailable)
        {
            _blHill.OnAvailable += OnBlHillAvailable;
        }
        else
        {
            EnableCustomObjects();
        }
        
        _alleyHillController.OnEnableStage.AddListener(PlayUniqueAnimation);
    }

    private void Create2DCollaider()
    {
        var coll = gameObject.AddComponent<CircleCollider2D>();
        coll.radius = 10;
        coll.offset = new Vector2(0, -10);
    }

    public Transform GetSlotTransformByNumber(int number)
    {
        var slot = _slots.FirstOrDefault(s => s.Number == number);

        // Returns null when no view is loaded for that number, including while its load is still
        // pending.
        return slot != null ? slot.CloudTransform : null;
    }

    public virtual void Redraw()
    {
        DestroyPreview();

        foreach (var slot in _slots)
        {
            slot.gameObject.SetActive(true);
        }

        var toDestroy = new List<Slot>();
        var toCreate = new List<JaltaBex.Shared.Bl.Slot>();

        // Example: the view for slot 2 shows "A" while the logic slot holds "B", so the view is
        // queued for destruction and slot 2 for creation. A slot with no loaded view yet is also
        // queued for creation. A slot whose view already matches is left alone.
        foreach (var slot in _blHill.Slots)
        {
            var tSlot = _slots.FirstOrDefault(s => s.Number == slot.Number);

            if (tSlot)
            {
                var blSlot = GetBlSlotByNumber(slot.Number);

                if (blSlot.CurrentOption == tSlot.CurrentOption)
                {
                    continue;
                }

                toDestroy.Add(tSlot);
            }

            toCreate.Add(slot);
        }

        // The old view is destroyed now, so the slot stays blank until its replacement finishes
        // loading.
        foreach (var slot in toDestroy)
        {
            _slots.Remove(slot);
            Destroy(slot.gameObject);
        }

        CreateSlots(toCreate);
    }

    public void PreviewSlotOption(int slotNumber, string option)
    {
        DestroyPreview();

        // An unknown slot number leaves no preview, because DestroyPreview has already run.
        if (GetBlSlotByNumber(slotNumber) == null)
        {
            return;
        }

        var slot = _slots.FirstOrDefault(s => s.Number == slotNumber);

        if (slot != null)
        {
            slot.gameObject.SetActive(false);
        }

        // The option string is the asset name inside this hill's prefab folder.
        AssetsLoader.LoadAsset(GetPrefabPath(), option, slotPrefab =>
        {
            // Loading is asynchronous. Clearing the previews again here keeps a single preview when
            // several loads finish out of order; the real slot stays hidden.
            _previewSlotContainer.ClearChildren();
            var slotObject = Instantiate(slotPrefab, _previewSlotContainer, false);
            slotObject.GetComponent<Slot>().ForceColorize();
        });
    }

    public void SetShaderColors(Color baseColor, Color tintColor)
    {
        foreach (var buildingFilterController in _buildingFilterControllers)
        {
            buildingFilterController.SetShaderColors(baseColor, tintColor);
        }

        foreach (var slot in _slots)
        {
            slot.SetShaderColors(baseColor, tintColor);
        }
    }

    public void DestroyPreview()
    {
        foreach (var slot in _slots)
        {
            slot.gameObject.SetActive(true);
        }

        if (_previewSlotContainer == null) {
            return;
        }

        _previewSlotContainer.ClearChildren();
    }

    private void InternalInitialize()
    {
        ClearSlots();
        // The first build passes isNew as false, while slots rebuilt by Redraw pass true to
        // Slot.Initialize.
        CreateSlots(_blHill.Slots, false);
    }

    private void RedrawColor()
    {
        if (_blHill == null) {
            return;
        }

        // Colors are applied only once the hill is available. OnBlHillAvailable calls this method
        // again when that happens.
        if (!_blHill.IsAvailable)
        {
            return;
        }

        foreach (var slot in _slots)
        {
            slot.RedrawColor();
        }

        foreach (var filterController in _buildingFilterControllers)
        {
            if (filterController != null)
            {
                filterController.SetShaderParams(0f, 0f);
            }
        }
    }

    /// <summary>
    /// Unsubscribes from the slots of the hill currently held in _blHill, so it must run before
    /// that field is replaced.
    /// </summary>
    private void ClearSlots()
    {
        if (_blHill != null)
        {
            foreach (var slot in _blHill.Slots)
            {
                slot.OnChange -= OnBlSlotChange;
            }
        }


        foreach (var slot in _slots)
        {
            Destroy(slot.gameObject);
        }

        _slots.Clear();

        DestroyPreview();
    }

    private void CreateSlots(IEnumerable<JaltaBex.Shared.Bl.Slot> slots, bool isNew = true)
    {
        foreach (var slot in slots)
        {
            CreateSlot(slot.Number, isNew);
        }
    }

    private void CreateSlot(int slotNumber, bool isNew = true)
    {
        var blSlot = GetBlSlotByNumber(slotNumber);

        if (blSlot == null)
        {
            return;
        }

        // A slot being redrawn, or whose view is still loading, is subscribed already, so it is
        // let go first to keep one subscription per slot.
        blSlot.OnChange -= OnBlSlotChange;
        blSlot.OnChange += OnBlSlotChange;

        var option = blSlot.CurrentOption;
        var path = GetPrefabPath();

        // An empty option loads the "EmptySlot" placeholder from the "Hills" folder itself, not
        // from the hill's own subfolder.
        if (string.IsNullOrEmpty(blSlot.CurrentOption))
        {
            option = "EmptySlot";
            path = "Hills";
        }

        AssetsLoader.LoadAsset(path, option, slotPrefab =>
        {
            // Real slot views are parented to the hill's transform, apart from the preview
            // container.
            var slotObject = Instantiate(slotPrefab, _transform, false);
            var slot = slotObject.GetComponent<Slot>();
            slot.Initialize(blSlot, isNew);
            // A view that an earlier load added for this number is replaced.
            var loaded = _slots.FirstOrDefault(s => s.Number == slotNumber);
            if (loaded)
            {
                _slots.Remove(loaded);
                Destroy(loaded.gameObject);
            }
            _slots.Add(slot);
        });
    }

    private string GetPrefabPath()
    {
        // For example, a hill Id "H1" gives the path "Hills/H1".
        return _hillsResourcePath + _blHill.Id;
    }

    private JaltaBex.Shared.Bl.Slot GetBlSlotByNumber(int slotNumber)
    {
        return _blHill.Slots.FirstOrDefault(s => s.Number == slotNumber);
    }

    private void Awake()
    {
        _transform = transform;
    }

    /// <summary>
    /// Runs whenever the alley controller raises OnEnableStage, and plays "Unique" on every listed
    /// animator and on every loaded slot.
    /// </summary>
    private void PlayUniqueAnimation()
    {
        foreach (var animator in _uniqueAnimators)
        {
            animator.Play("Unique");
        }

        foreach (var slot in _slots)
        {
            slot.PlayUniqueAnimations();
        }
    }

    private void OnBlHillAvailable(object sender, EventArgs eventArgs)
    {
        EnableCustomObjects();

        RedrawColor();
    }

    private void EnableCustomObjects()
    {
        foreach (var obj in _customObjects)
        {
            obj.SetActive(true);
        }
    }

    private void OnBlSlotChange(object sender, EventArgs eventArgs)
    {
        Redraw();
    }

    private void HackShaderInBundles()
    {
    }

    /// <summary>
    /// Removes this component's handlers, so a controller or logic hill that outlives it no longer
    /// calls into the destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        if (_alleyHillController != null)
        {
            _alleyHillController.OnEnableStage.RemoveListener(PlayUniqueAnimation);
        }

        if (_blHill == null)
        {
            return;
        }
        
        _blHill.OnAvailable -= OnBlHillAvailable;

        foreach (var slot in _blHill.Slots)
        {
            slot.OnChange -= OnBlSlotChange;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // On an available hill a click does nothing here; on an unavailable one it only shows a
        // tooltip.
        if (!_blHill.IsAvailable)
        {
            ToolTipSystem.Show("Hill toolTip", gameObject.transform);
            return;
        }
    }
}
