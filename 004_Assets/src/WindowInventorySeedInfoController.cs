/*
 * Shows a seed's icon, localized title and description, all looked up from its id. One Init takes
 * a bare id and hides the button. The other takes an inventory item and the inventory window, and
 * GrowClick later closes that window along with this one.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Dto.Entity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WindowInventorySeedInfoController : AnimWindowController
{
    [SerializeField] private Image _itemImage;
    [SerializeField] private TextMeshProUGUI _desciptionText;
    [SerializeField] private GameObject _button;
    
    private WindowInventoryController _inventoryController;
    private AmountObject _item;
    
    public void Init(string seedId)
    {
        LoadImage(seedId);
        
        // Title and description keys are the id followed by ".title" and ".desc".
        SetTitleWindowText = LocaleManager.InstanceGetString($"{seedId}.title");
        _desciptionText.text = LocaleManager.InstanceGetString($"{seedId}.desc");
        _button.SetActive(false);
    }

    private void LoadImage(string seedId)
    {
        SpriteLoader.SetSprite(seedId, _itemImage, "common/icons/objectsicons");
    }

    public void Init(AmountObject item, WindowInventoryController windowInventoryController)
    {
        _inventoryController = windowInventoryController;
        _item = item;
        
        LoadImage(_item.ObjectId);
        
        SetTitleWindowText = LocaleManager.InstanceGetString($"{_item.ObjectId}.title");
        _desciptionText.text = LocaleManager.InstanceGetString($"{_item.ObjectId}.desc");
    }

    public void GrowClick()
    {
        // Closes this window first, then the inventory window stored by the item-based Init.
        Close(false);
        _inventoryController.Close(false);
    }

    public override void Dispose()
    {
        base.Dispose();
        _inventoryController = null;
        _item = null;
    }
}
