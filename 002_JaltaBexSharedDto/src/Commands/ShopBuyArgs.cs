/*
 * Purchase command arguments carrying the id of the shop pack being bought.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class ShopBuyArgs : CommandArgs
    {
        public string ShopPackId;
    }
}
