using JaltaBex.Client;

/// <summary>
/// The shop: packs for gold, which open their info window, and inapps for real money, which go
/// to the store.
/// </summary>
public class WindowShopController : AnimWindowController
{
    public void Init()
    {
        SetTitleWindowText = LocaleManager.InstanceGetString("shop.title");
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
