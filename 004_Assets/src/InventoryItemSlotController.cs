/*
 * Inventory slot for one item. SetItem stores the item and its inventory window, shows the
 * truncated amount, and loads the icon. A click opens the seed info window with both. A slot that
 * never received an item ignores clicks.
 */
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData;
using JaltaBex.Shared.StaticData.Types;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AmountObject = JaltaBex.Shared.Dto.Entity.AmountObject;

public class InventoryItemSlotController : MonoBehaviour, IPointerClickHandler
{
    public Image ItemImage;
    public TextMeshProUGUI AmountText;
    AmountObject _item;
    WindowInventoryController _windowInventoryController;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_item == null)
            return;

		WindowsStorage.ShowWindow<WindowInventorySeedInfoController>(false).Init(_item, _windowInventoryController);
    }

    public void SetItem(AmountObject item, WindowInventoryController inventoryController)
    {
        _windowInventoryController = inventoryController;

        _item = item;
        // The cast truncates, so 2.9 shows as 2.
        AmountText.text = ((int) item.Amount).ToString();
        SpriteLoader.SetSprite(item.ObjectId, ItemImage, "common/icons/objectsicons");
        ItemImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Both references are dropped when the slot is destroyed.
    /// </summary>
    void OnDestroy()
    {
        _item = null;
        _windowInventoryController = null;
    }
}
