using JaltaBex.Client;
using TMPro;
using UnityEngine;
using AmountObject = JaltaBex.Shared.Dto.Entity.AmountObject;

/// <summary>
/// Not enough of a resource: how much is missing, and the way to the shop.
/// </summary>
public class WindowNoMoneyController : AnimWindowController
{
    [SerializeField] private TextMeshProUGUI _lackText;

    public void Init(AmountObject lack)
    {
        _lackText.text = $"{(int) lack.Amount} {LocaleManager.InstanceGetString(lack.ObjectId)}";
    }

    public void ShopClick()
    {
        Close(false);
        WindowsStorage.ShowWindow<WindowShopController>(false).Init();
    }
}
