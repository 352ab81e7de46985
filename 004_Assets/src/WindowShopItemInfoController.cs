/*
 * Both Init overloads lead to Show; the match-3 overload wraps its handlers as actions. Show
 * stores the pack, the shop and the callbacks, shows the product amount, and gives the price
 * control the cost along with BuyClick and CancelClick. A purchase runs onBuy and a cancel runs
 * onCancel, never both.
 */
using System;
using JaltaBex.Client;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.StaticData;
using Math3Bridge.Utilities.Helper;
using TMPro;
using UnityEngine;
using Shop = JaltaBex.Shared.Bl.Shop;

/// <summary>
/// One shop pack, its product and price: buying it hands the product over; cancelling leaves
/// everything as it was.
/// </summary>
public class WindowShopItemInfoController : AnimWindowController
{
    [SerializeField] private TextMeshProUGUI _amountText;
    [SerializeField] private PriceAmountObjectController _price;

    private ShopPack _shopPack;
    private Shop _shop;
    private Action _onBuy;
    private Action _onCancel;

    public void Init(ShopPack shopPack, Shop shop, Action onBuy)
    {
        // This overload has no cancel callback, so cancelling only closes the window.
        Show(shopPack, shop, onBuy, null);
    }

    public void Init(ShopPack shopPack, Shop shop, Match3Handler onComplete, Match3Handler onCancel)
    {
        // Either handler may be null; the wrappers skip a null one.
        Show(shopPack, shop, () => onComplete?.Invoke(), () => onCancel?.Invoke());
    }

    private void Show(ShopPack shopPack, Shop shop, Action onBuy, Action onCancel)
    {
        _shopPack = shopPack;
        _shop = shop;
        _onBuy = onBuy;
        _onCancel = onCancel;
        _amountText.text = ((int) shopPack.Purchase.Product.Amount).ToString();
        _price.Init(shopPack.Purchase.Cost.ToDto(), BuyClick, CancelClick);
    }

    public void BuyClick()
    {
        var cost = _shopPack.Purchase.Cost.ToDto();
        // When the player has too little, the no-money window opens for the first resource of the
        // cost and this window stays open.
        if (!GameManager.Instance.playerBl.Steward.EnoughtTo(cost))
        {
            WindowsStorage.ShowWindow<WindowNoMoneyController>(false).Init(cost.Resources[0]);
            return;
        }
        _shop.Buy(_shopPack.Id);
        var onBuy = _onBuy;
        // Cleared so a buy never also reports a cancel.
        _onCancel = null;
        Close(false);
        onBuy?.Invoke();
    }

    public void CancelClick()
    {
        // Taken and cleared before Close, so a repeated click finds it null and the callback runs
        // once at most.
        var onCancel = _onCancel;
        _onCancel = null;
        Close(false);
        onCancel?.Invoke();
    }

    public override void Dispose()
    {
        base.Dispose();
        _onBuy = null;
        _onCancel = null;
    }
}
