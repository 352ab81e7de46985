/*
 * Shows one building slot and binds it to a slot from the shared game logic, copying its number
 * and current option. Initialize colours the sprites. It adds a character UI when the logic slot
 * has a character and a UI container is set. For a new slot it plays the appearance effects:
 * clouds, a drop-in of the sprites and the unique animations. Clicks on the slot are passed to the
 * character UI if there is one.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using UnityEngine;
using UnityEngine.EventSystems;
using JaltaBexSlot = JaltaBex.Shared.Bl.Slot;

public class Slot : MonoBehaviour, IPointerClickHandler {
    [SerializeField]
    private List<ColorController> _sprites;

    [SerializeField]
    private List<Animator> _uniqueAnimators;

    [SerializeField]
    private List<Transform> _cloudsContainers;

    [SerializeField]
    private Transform _slotUiContainer;

    public int Number => _blSlot.Number;

    private JaltaBexSlot _blSlot;
    private string _currentOption;
    public string CurrentOption => _currentOption;

    private CharacterSlotUi _characterSlotUi;
    public Transform CloudTransform => _cloudsContainers.FirstOrDefault();

    public virtual void Initialize(JaltaBexSlot blSlot, bool isNew = true) {
        _blSlot = blSlot;
        _currentOption = _blSlot.CurrentOption;
        RedrawColor();

        if (_blSlot.IsCharachterSlot && _slotUiContainer != null) {
            InstantiateSlotUi();
        }

        // Slots restored rather than new skip the appearance effects.
        if (!isNew) {
            return;
        }

        InstantiateClouds();
        PunchSprites();
        PlayUniqueAnimations();
    }

    private void InstantiateSlotUi() {
        _characterSlotUi = Instantiate(Resources.Load<CharacterSlotUi>("Hills/CharacterSlotUi"), _slotUiContainer, false);
        _characterSlotUi.Initialize(this);
    }

    private void ShineSprites() {
        foreach (var sprite in _sprites) {
            // Only sprites that implement IShiningGraphic react; the others are left as they are.
            if (sprite is IShiningGraphic spriteColor) {
                spriteColor.Shine();
            }
        }
    }

    public void RedrawColor() {
        // Sprites are reset only when a logic slot is bound and available.
        if (_blSlot == null || _blSlot.IsAvailable == false) {
            return;
        }

        foreach (var sprite in _sprites) {
            sprite.SetShaderParams(0, 0);
        }
    }

    public void ForceColorize() {
        foreach (var sprite in _sprites) {
            sprite.SetShaderParams(0, 0);
        }
    }

    public void PlayUniqueAnimations() {
        foreach (var animator in _uniqueAnimators) {
            animator.Play("Unique");
        }
    }

    public void SetShaderColors(Color baseColor, Color tintColor) {
        foreach (var sprite in _sprites) {
            sprite.SetShaderColors(baseColor, tintColor);
        }
    }

    private void PunchSprites() {
        if (_sprites.Count < 1) {
            return;
        }

        foreach (var sprite in _sprites) {
            var sprTrans = sprite.transform;
            var y = sprTrans.localPosition.y;
            // Each sprite is raised 0.5 units and tweened back to its original height over 0.3 s.
            sprTrans.localPosition = new Vector3(sprTrans.localPosition.x, y + 0.5f, sprTrans.localPosition.z);
            sprTrans.DOLocalMoveY(y, 0.3f);
        }
    }

    private void InstantiateClouds() {
        // Without cloud containers the sprites shine at once. With them, each cloud shrinks away
        // after 1.5 s and shines the sprites when it is destroyed, so the sprites shine once per
        // container.
        if (_cloudsContainers.Count <= 0) {
            ShineSprites();
            return;
        }

        var prefab = Resources.Load<GameObject>("Hills/BuildingClouds");

        if (prefab == null) {
            return;
        }

        foreach (var cloudsContainer in _cloudsContainers) {
            var clouds = Instantiate(prefab, cloudsContainer);
            clouds.transform.DOScale(Vector3.zero, 0.3f)
                .SetDelay(1.5f)
                .SetEase(Ease.InBack)
                .OnComplete(() => {
                    Destroy(clouds);
                    ShineSprites();
                });
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (_characterSlotUi != null) {
            _characterSlotUi.Click();
        }
    }
}
