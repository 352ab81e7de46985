/*
 * An in-app entry carrying one AmountObject as its product.
 */
using System;

namespace JaltaBex.Shared.StaticData
{
    [Serializable]
    public class Inapp : BaseObject
    {
        public AmountObject Product;
    }
}
