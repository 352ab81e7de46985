using System;
using System.Linq;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Commands;
using JaltaBex.Shared.StaticData;

namespace JaltaBex.Shared.Bl
{
    /// <summary>
    /// Sells the static shop packs for in-game resources.
    /// </summary>
    public class Shop
    {
        private readonly IStaticStorage _staticStorage;
        private readonly Player _player;
        private readonly ICommandRegistrator _commandRegistrator;

        public Shop(IStaticStorage staticStorage, Player player, ICommandRegistrator commandRegistrator)
        {
            _staticStorage = staticStorage;
            _player = player;
            _commandRegistrator = commandRegistrator;
        }

        /// <summary>
        /// The shop pack that sells the match-3 bonus pack with this id, or null.
        /// </summary>
        public ShopPack GetMatch3PackById(string packId)
        {
            return _staticStorage.StaticData.ShopPacks.FirstOrDefault(x => x.Purchase.Product.ObjectId == packId);
        }

        /// <summary>
        /// Pays the cost and hands over the product; nothing changes when either is refused.
        /// </summary>
        public void Buy(string shopPackId)
        {
            var purchase = _staticStorage.Get<ShopPack>(shopPackId).Purchase;
            var product = purchase.Product.ToDto().ToObjectPack(_staticStorage);
            if (!_player.Steward.HasFreePlaceFor(product))
                throw new InvalidOperationException($"Can't buy {shopPackId}. No free place");

            _player.Steward.Spend(purchase.Cost.ToDto());
            _player.Steward.TakeObjectPack(product);
            _commandRegistrator.RegisterCommand(CommandNames.ShopBuy, new ShopBuyArgs { ShopPackId = shopPackId });
        }
    }
}
