/*
 * Wraps a character record with feeding, passing time and reward collection. Fullness changes go
 * through the metabolism. Random feed prices, fullness amounts and bonus chances come from the
 * lucky box. Payments and reward grants go through the steward. Feed and TakeReward end by
 * registering a command that carries the character id and the values used. A reward set by the
 * lucky box stays on the record until TakeReward hands it to the steward and clears it.
 */
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Commands;
using JaltaBex.Shared.Dto.Entity;
using System;
using JaltaBex.Shared.Dto.Entity.Characters;

namespace JaltaBex.Shared.Bl.Characters
{
    public class Character
    {
        private readonly Dto.Entity.Characters.Character _dto;
        private readonly Metabolism _metabolism;
        private readonly CharacterLuckyBox _characterLuckyBox;
        private readonly ICommandRegistrator _commandRegistrator;
        private readonly Steward _steward;

        private PricePack _feedPrice;

        public Character(Dto.Entity.Characters.Character dto, Metabolism metabolism, CharacterLuckyBox characterLuckyBox, Steward steward, ICommandRegistrator commandRegistrator)
        {
            _dto = dto;
            _metabolism = metabolism;
            _characterLuckyBox = characterLuckyBox;
            _commandRegistrator = commandRegistrator;
            _steward = steward;
        }

        internal CharacterLuckyBox LuckyBox
        {
            get { return _characterLuckyBox; }
        }
        internal Dto.Entity.Characters.Character Data
        {
            get { return _dto; }
        }

        /// <summary>
        /// A pack whose entries all have zero or negative amounts counts as no reward, as does
        /// null.
        /// </summary>
        public bool HasReward { get { return !Reward.IsNullOrEmpty(); } }

        public Fullnessmeter Fullnessmeter
        {
            get { return _metabolism.Fullnessmeter; }
        }

        public ObjectPack Reward
        {
            get { return _dto.Reward; }
        }

        public void TakeReward()
        {
            if (_dto.Reward.IsNullOrEmpty())
                throw new InvalidOperationException("Невозможно забрать награду. Нечего забирать");

            _steward.TakeObjectPack(_dto.Reward);
            // Cleared only after the steward has taken the pack, so a second call throws instead
            // of granting it twice. If the steward throws, the reward stays and no command is
            // registered.
            _dto.Reward = null;

            _commandRegistrator.RegisterCommand(CommandNames.CharacterTakeReward,
                new CharacterArgs
                {
                    CharacterId = _dto.Id
                });
        }

        /// <summary>
        /// A paid feed adds a random fullness for the price given, or for FeedPrice when none is
        /// given; a feed with feedPercent tops fullness up to that share of MaxFullness and costs
        /// only the price given. A feed that leaves the character full takes a lucky-box chance.
        /// </summary>
        public void Feed(DateTime time, PricePack price = null, int? feedPercent = null)
        {
            int fullness;
            if (feedPercent.HasValue)
            {
                // Tops up to the target share and never drains. With MaxFullness 100, feedPercent
                // 80 and Fullness 55.5, the result is ceil(80 - 55.5) = 25. Fullness already above
                // 80 gives 0. On this path price is not defaulted, so a null price costs nothing.
                fullness = (int) Math.Max(0, Math.Ceiling(Fullnessmeter.MaxFullness * feedPercent.Value / 100 - Fullnessmeter.Fullness));
            }
            else
            {
                price = price ?? FeedPrice;
                // The cast truncates the random amount, so a draw of 7.9 adds 7.
                fullness = (int) _characterLuckyBox.GetFullnessAmount();
            }

            // Paid first, so a feed that can't be paid changes nothing.
            if (price != null)
                _steward.Spend(price);

            _metabolism.Feed(fullness);
            // IsFullness is the stored flag, which stays set until fullness falls to the green
            // stage's minimum. So feeding a character that was already full also takes a chance.
            var luckyBoxChance = Fullnessmeter.IsFullness ? _characterLuckyBox.TakeChance(time) : null;

            _commandRegistrator.RegisterCommand(CommandNames.CharacterFeed,
                new CharacterFeedArgs
                {
                    CharacterId = _dto.Id,
                    Fullness = fullness,
                    Price = price,
                    LuckyBoxChance = luckyBoxChance
                });
        }

        /// <summary>
        /// Rejects negative time before the metabolism drains fullness by the elapsed seconds.
        /// </summary>
        public void Actualize(double secondsSpend)
        {
            if (secondsSpend < 0)
                throw new ArgumentException("Количество прошедших секунд не может быть меньше 0");

            _metabolism.TimeSpend(secondsSpend);

        }

        /// <summary>
        ///  Стоимость кормежки.
        /// </summary>
        public PricePack FeedPrice
        {
            get
            {
                // The random price is drawn once per instance and then reused, so repeated reads
                // and a default-priced Feed use the same price.
                if (_feedPrice == null)
                {
                    _feedPrice = _characterLuckyBox.GetFeedPrice();
                }
                return _feedPrice;
            }

        }
    }
}
