/*
 * Payment results running from Done (0) to InvalidPayment (3).
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum PaymentOperationState
    {
        Done = 0,
        InvalidTransactionId,
        InvalidInappId,
        InvalidPayment
    }
}
