using System;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// The checked payment.
    /// </summary>
    [Serializable]
    public class PaymentResponse : ResponseData
    {
    }
}
