/*
 * Store payment details: market, receipt, currency and price. ToString prints all four fields as
 * comma-separated pairs in the form "Name: value".
 */
using System;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class PaymentData
    {
        public MarketType MarketType;
        public string Receipt;
        public string Currency;
        public float Price;

        public override string ToString()
        {
            return
                $"MarketType: {MarketType}, Receipt: {Receipt}, Currency: {Currency}, Price: {Price}";
        }
    }
}
