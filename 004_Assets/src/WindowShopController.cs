using JaltaBex.Client;
using JaltaBex.Shared.Dto.Entity;
using UnityEngine;

/// <summary>
/// The shop: packs for gold, which open their info window, and inapps for real money, which go
/// to the store.
/// </summary>
public class WindowShopController : AnimWindowController
{
    [SerializeField] private GameObject _adButton;

    public void Init()
    {
        SetTitleWindowText = LocaleManager.InstanceGetString("shop.title");
        _adButton.SetActive(GameManager.Instance.AdManager.IsAllowToGold());
    }

    /// <summary>
    /// A video that, watched, gives gold.
    /// </summary>
    public void ShowAdClick()
    {
        GlobalsController.Instance.AppodealController.ShowRewardedVideo(AdRewardType.Gold);
    }

    public void PackClick(string shopPackId)
    {
        var shop = GameManager.Instance.playerBl.Shop;
        var shopPack = GameManager.Instance.staticStorage.Get<JaltaBex.Shared.StaticData.ShopPack>(shopPackId);
        WindowsStorage.ShowWindow<WindowShopItemInfoController>(false).Init(shopPack, shop, () => { });
    }

    public void InappClick(string inappId)
    {
        GlobalsController.Instance.IapTree.Buy(inappId);
    }
}
