/*
 * A static object that bundles several resource amounts under one id.
 */
using System;

namespace JaltaBex.Shared.StaticData
{
  [Serializable]
    public class Pack : BaseObject
    {
        public AmountObject[] Objects;
    }
}
