using System.Linq;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.StaticData;
using ObjectPack = JaltaBex.Shared.Dto.Entity.ObjectPack;

namespace JaltaBex.Shared.Bl
{
    public class RewardGenerator
    {
        private readonly IStaticStorage _staticStorage;

        public RewardGenerator(IStaticStorage staticStorage)
        {
            _staticStorage = staticStorage;
        }

        /// <summary>
        /// Draws one item by weight; with MaxAmount its amount is drawn from Amount up to, but not
        /// including, MaxAmount.
        /// </summary>
        public ObjectPack GenerateReward(DropItem[] dropItems)
        {
            var rng = RandomExtension.Rng;
            var item = dropItems[rng.GetRandomOneOfLineByWeight(dropItems.Select(x => (int) x.Weight).ToArray())];
            var amount = item.MaxAmount.HasValue ? rng.Next((int) item.Amount, (int) item.MaxAmount.Value) : item.Amount;
            return new Dto.Entity.AmountObject { ObjectId = item.ObjectId, Amount = amount }.ToObjectPack(_staticStorage);
        }
    }
}
