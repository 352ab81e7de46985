/*
 * Gift take results Done, GiftNotFound and LivesIsFull, numbered 0 to 2.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum LiveRequestGiftTakeOperationState
    {
        Done,
        GiftNotFound,
        LivesIsFull
    }
}
