using System;
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// A store payment to check.
    /// </summary>
    [Serializable]
    public class PaymentRequest
    {
        public PaymentData PaymentData;
    }
}
