/*
 * Shows one match-3 bonus pack as a toggle. Init looks up the shop pack and unlocks the bonus when
 * the player's next level reaches the pack's level. A locked pack hides its amount and disables
 * the toggle, and an empty pack shows the add icon. A click on a locked pack shows a hint; on an
 * unlocked pack with a disabled toggle it opens the shop item window, whose callback selects the
 * pack. An enabled toggle leaves the click to the Toggle. SelectedValueChange hides the amount
 * while the pack is selected.
 */
using System;
using JaltaBex.Client;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Shop = JaltaBex.Shared.Bl.Shop;
using AmountObject = JaltaBex.Shared.Dto.Entity.AmountObject;

public class BonusPackAmountController : MonoBehaviour, IPointerClickHandler
{
    public TextMeshProUGUI AmountTextField;
    public TextMeshProUGUI UnlockLevelTextField;
    public Image BonusImage;
    public Image BonusLockedImage;

    public Image AddBonusesIcon;
    public GameObject BlockObj;
    public Image AmountBonusImage;

    private Toggle _toggleButton;
    private AmountObject _bonusPack;
	private ShopPack _shopPack;
	private Shop _shop;

	private bool _isUnlocked;

    void Awake()
    {
		// Init, Selected and the click handler all need a Toggle on this same object.
		_toggleButton = gameObject.GetComponent<Toggle>();
    }

    public string ObjectId {
        get { return _bonusPack.ObjectId; }
    }
	
	public void Init(AmountObject bonusPack)
	{
	    _bonusPack = bonusPack;
		_shop = GameManager.Instance.playerBl.Shop;
		_shopPack = _shop.GetMatch3PackById(_bonusPack.ObjectId);

		// The check uses GameLevel + 1: GameLevel 4 gives level 5, which unlocks packs whose
		// Match3Level is 5 or less.
		var level = GameManager.Instance.playerBl.Match3.GameLevel + 1;
		_isUnlocked = level >= _shopPack.Match3Level;

	    // Truncate drops the fraction, so an amount of 3.7 shows as 3.
	    AmountTextField.text = Math.Truncate(_bonusPack.Amount).ToString();
        AddBonusesIcon.gameObject.SetActive(false);

        SpriteLoader.SetSprite(
            (_bonusPack.ObjectId), x =>
            {
                // The callback checks both images, since either may be destroyed before the sprite
                // arrives.
                if (!BonusImage.IsDestroyed())
                {
                    BonusImage.sprite = x;
                }
                if (!BonusLockedImage.IsDestroyed())
                {
                    BonusLockedImage.sprite = x;
                }
            }, "common/icons/objectsicons");

        BonusImage.gameObject.SetActive(_isUnlocked);
        BonusLockedImage.gameObject.SetActive(!_isUnlocked);

        if (_isUnlocked)
        {
            BlockObj.gameObject.SetActive(false);
        }
        else
        {
            if (UnlockLevelTextField != null)
		        UnlockLevelTextField.text = _shopPack.Match3Level.ToString();
            _toggleButton.enabled = false;
            AmountBonusImage.gameObject.SetActive(false);
            AmountTextField.gameObject.SetActive(false);
            // A locked pack returns here, so the empty-amount check below applies only to unlocked
            // packs.
            return;
        }

        // An amount of zero or less disables the toggle, which is the state in which a click opens
        // the shop window.
        if (_bonusPack.Amount <= 0)
	    {
	        _toggleButton.enabled = false;
	        AmountBonusImage.gameObject.SetActive(false);
            AmountTextField.gameObject.SetActive(false);
            AddBonusesIcon.gameObject.SetActive(true);
	    }
    }

    public AmountObject GetBonusPack()
    {
        return _bonusPack;
    }

    public bool Selected()
    {
        return _toggleButton.isOn;
    }

    public void SetSelected(bool value)
    {
        _toggleButton.isOn = value;
        SelectedValueChange();
    }

    public void SelectedValueChange()
    {
        AmountTextField.gameObject.SetActive(false);
        AmountBonusImage.gameObject.SetActive(false);
        Debug.Log("object: selected");

        if (Selected() == false)
        {
            AmountBonusImage.gameObject.SetActive(true);
            AmountTextField.gameObject.SetActive(true);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_isUnlocked == false)
        {
            ToolTipSystem.Show("play_m3_window_locked_bonus.hint", gameObject.transform);
            return;
        }

        // An enabled toggle means the pack has an amount, so the Toggle handles the click itself.
        if (_toggleButton.enabled == true)
			return;

		WindowsStorage.ShowWindow<WindowShopItemInfoController>(false).Init(_shopPack, _shop, () =>
		{
			SetSelected(true);
		});
	}
}
