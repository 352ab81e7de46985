/*
 * Draws the random values that feeding uses: a feed price, a fullness amount per feed and, when
 * the character is full, bonus chances that may generate a reward. Bonus and infinite-lives
 * chances are precomputed as 0/1 bytes kept in two lists on the character record. Construction
 * tops each list up to fifteen and copies the first fifteen entries into in-memory queues;
 * dequeuing leaves the record's lists unchanged. TakeChance and Sync both consume from these
 * queues, and nothing refills them after construction. Once a queue runs out, the next draw that
 * needs it throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Entity.Characters;

namespace JaltaBex.Shared.Bl.Characters
{
    public class CharacterLuckyBox
    {
        /// <summary>
        /// Both the stored lists and the queues are sized to this count.
        /// </summary>
        private const int PrecalculateChancesCount = 15;

        private readonly StaticData.Character _settings;
        private readonly Dto.Entity.Characters.Character _dto;
        private readonly int _rewardCooldown;
        private readonly RewardGenerator _rewardGenerator;
        private readonly ITimeReader _timeReader;

        /// <summary>
        /// Working copies of the stored chances; a dequeued entry is gone for this instance only.
        /// </summary>
        private Queue<byte> _bonusChances = new Queue<byte>();
        private Queue<byte> _m3LivesChances = new Queue<byte>();

        public CharacterLuckyBox(StaticData.Character settings, Dto.Entity.Characters.Character dto, int rewardCooldown, RewardGenerator rewardGenerator)
        {
            _settings = settings;
            _dto = dto;
            _rewardCooldown = rewardCooldown;
            _rewardGenerator = rewardGenerator;
            Init();
        }

        public Dto.Entity.PricePack GetFeedPrice()
        {
            // The amount falls in [MinAmount, Amount), and the cast truncates it. For example, 10
            // and 20 give an integer from 10 to 19.
            var amount = Extensions.RandomExtension.Rng.NextDouble(_settings.FeedPrice.MinAmount, _settings.FeedPrice.Amount);

            return Dto.Entity.PricePack.Create(new Dto.Entity.AmountObject
            {
                Amount = (int) amount,
                ObjectId = _settings.FeedPrice.ObjectId
            });
        }

        public double GetFullnessAmount()
        {
            return Extensions.RandomExtension.Rng.NextDouble(_settings.FullnesForOneFeed.MinAmount, _settings.FullnesForOneFeed.MaxAmount);
        }

        /// <summary>
        /// While the cooldown since the last bonus is running, nothing is drawn and the result only
        /// carries whatever reward is already pending.
        /// </summary>
        public LuckyBoxChance TakeChance(DateTime onTime)
        {
            var resultChance =  new LuckyBoxChance();

            //ищем превышает ли интервал кулдаун
            if (!_dto.LastFullnessBonusDate.HasValue || (onTime - _dto.LastFullnessBonusDate.Value).TotalSeconds >= _rewardCooldown)
            {
                //бонусный шанс
                if(!_bonusChances.Any())
                    throw new ApplicationException("Кончились шансы для бонусов. Нужна реинициализация!");

                // A nonzero byte means a hit. The generated reward replaces any untaken reward
                // already on the record.
                resultChance.BonusChance = _bonusChances.Dequeue();

                var n = resultChance.BonusChance ?? 0;
                if (n > 0)
                {
                    _dto.Reward = _rewardGenerator.GenerateReward(_settings.FullnesBonusItems);
                }

                        
                //на шанс бесконечных жизней срабатывает только 
                //если нет награды
                if(!_m3LivesChances.Any())
                    throw new ApplicationException("Кончились шансы для бесконечных жизней. Нужна реинициализация!");

                // The lives chance is skipped whenever any reward is pending, including one left
                // untaken from an earlier feed, not only when the bonus just produced one. The
                // lives queue must still be non-empty, even when this draw is skipped.
                if(_dto.Reward == null)
                {
                    resultChance.Match3LiveBonusChance = _m3LivesChances.Dequeue();
                    n = resultChance.Match3LiveBonusChance ?? 0;
                    if (n > 0)
                    {
                        _dto.Reward = _rewardGenerator.GenerateReward(_settings.FullnesMatch3LiveBonusItems);
                    }
                }

                if (_dto.Reward != null)
                {
                    // The cooldown restarts whenever a reward is pending after this call, so a
                    // double miss leaves the next full feed free to roll again.
                    _dto.LastFullnessBonusDate = onTime;
                }
            }

            // The returned reward may be one generated by an earlier call.
            resultChance.Reward = _dto.Reward;

            return resultChance;
        }

        /// <summary>
        /// Applies a chance result produced elsewhere. Each value it carries must equal the next
        /// queued entry, which is removed; an empty queue makes Dequeue throw. Afterwards the
        /// record's reward is replaced by the result's reward, even when that reward is null.
        /// </summary>
        public void Sync(LuckyBoxChance luckyBoxChance)
        {
            if (luckyBoxChance.BonusChance.HasValue)
            {
                var oldChance = _bonusChances.Dequeue();
                if (oldChance != luckyBoxChance.BonusChance)
                    throw new InvalidOperationException("Рассинхронизация шансов на бонусы");

            }

            if (luckyBoxChance.Match3LiveBonusChance.HasValue)
            {
                var oldChance = _m3LivesChances.Dequeue();
                if (oldChance != luckyBoxChance.Match3LiveBonusChance)
                    throw new InvalidOperationException("Рассинхронизация шансов на бесконечные жизни");
            }

            _dto.Reward = luckyBoxChance.Reward;
        }

        private void Init()
        {
            // Missing lists become empty lists on the record, so the refill below can add to them.
            _dto.BonusChances = _dto.BonusChances ?? new List<byte>();
            _dto.Match3LivesBonusChances = _dto.Match3LivesBonusChances ?? new List<byte>();
            //в конструкторе допиливаем вектор шансов, если их меньше чем надо
            //каждый вектор содержит формулу Lucky Box
            RefillChances(_dto.BonusChances, _settings.FullnesBonusChance);
            RefillChances(_dto.Match3LivesBonusChances, _settings.FullnesMatch3LiveBonusChance);

            //Выводим в текущую очередь чаши
            for (var i = 0; i < PrecalculateChancesCount; i++)
            {
                // Indexes 0 to 14 exist because both lists were just topped up to at least
                // fifteen. Stored entries beyond the fifteenth are never queued.
                _bonusChances.Enqueue(_dto.BonusChances[i]);
                _m3LivesChances.Enqueue(_dto.Match3LivesBonusChances[i]);
            }
        }

        private void RefillChances(IList<byte> chances, double chance)
        {

            var length = chances.Count;
            // A list that already holds fifteen or more entries is left alone. A list holding 12
            // gets 3 new entries appended.
            if (length >= PrecalculateChancesCount)
                return;

            var n = PrecalculateChancesCount - length;
            
            
            foreach (var val in CalculateChances(chance, n))
            {
                chances.Add(val);
            }
        }

        private IEnumerable<byte> CalculateChances(double chance, int count)
        {
            // The settings chance is treated as a fraction. For example, 0.2 becomes 20 and is
            // checked as a percent for every generated entry.
            var chance100 = chance*100;
            return Enumerable.Range(0, count).Select(x => Extensions.RandomExtension.Rng.CheckChanse(chance100) ? (byte)1 : (byte)0);
        }
    }
}
