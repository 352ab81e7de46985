/*
 * Inventory add results Done, PlayerNotFound and InvalidInventoryItems, numbered 0 to 2.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum ServerPlayerInventoryAddOperationState
    {
        Done = 0,
        PlayerNotFound,
        InvalidInventoryItems
    }
}
