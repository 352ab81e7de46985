/*
 * Tracks a match-3 mini-game's lives, level, bonus packs and moves purchases on top of a mutable
 * data entity, applying static config for limits, prices, rewards and life regeneration. Lives
 * regenerate lazily: a stored deadline (TimeToNextLive) is advanced by Actualize, which StartGame
 * calls first, rather than by a timer. A round runs StartGame, then optional BuyMoves or
 * UseShovel, then Win or WasteLive, with the InGame flag guarding the end calls. Each state change
 * registers a command through the registrator and raises the matching event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Commands;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData;
using JaltaBex.Shared.StaticData.Types;
using Action = System.Action;
using AmountObject = JaltaBex.Shared.Dto.Entity.AmountObject;
using ObjectPack = JaltaBex.Shared.Dto.Entity.ObjectPack;
using PricePack = JaltaBex.Shared.Dto.Entity.PricePack;

namespace JaltaBex.Shared.Bl
{
    public class Match3
    {
        private readonly Player _player;
        private readonly JaltaBex.Shared.Dto.Entity.Match3 _data;
        private readonly ITimeReader _timeReader;
        private readonly IStaticStorage _staticStorage;
        private readonly ICommandRegistrator _commandRegistrator;
        private readonly StaticData.Match3 _staticMatch3Data;
        /// <summary>
        /// Index into the moves price list, reset to zero by StartGame. It is held on this object
        /// rather than in the data entity.
        /// </summary>
        private int _movesPackPriceCounter;
        

        public Match3(Player player, JaltaBex.Shared.Dto.Entity.Match3 data, ITimeReader timeReader, IStaticStorage staticStorage, ICommandRegistrator commandRegistrator)
        {
            _player = player;
            _data = data;
            _timeReader = timeReader;
            _staticStorage = staticStorage;
            _commandRegistrator = commandRegistrator;
            _staticMatch3Data = _staticStorage.StaticData.Match3;

            // If lives are full this leaves the deadline null, so no regeneration is scheduled.
            if(!_data.TimeToNextLive.HasValue) UpdateTimeToNextLive(_timeReader.Time);

            InitBonuses();
        }

        /// <summary>
        /// Every event starts with an empty handler, so raising one with no subscribers is
        /// harmless.
        /// </summary>
        public event Action<Match3, int> OnLivesChange = (a, h) => {};
        public event Action<Match3> OnBonusChange = a => {}; 
        public event Action<OnStartGameEventArgs> OnStart = a => {};
        public event Action<GameEventArgs> OnEnd = a => {};       
        public event Action OnUseShovel = () => {};
        public event Action OnBuyMoves = () => {};
        public event Action OnLevelChange = () => {};       

        /// <summary>
        /// Settles a round left open in the loaded data: it costs a life as a loss would, unless
        /// the unlimited booster is active. The decrement writes the entity directly, so it skips
        /// the setter's clamp and OnLivesChange.
        /// </summary>
        public void ReInit()
        {
            if (!_data.InGame) return;
            
            if (_data.Lives > 0 && !_player.BoosterKeeper.HasUnlimitedMatch3LifeBooster)
                _data.Lives--;

            _data.InGame = false;
            if (!_data.TimeToNextLive.HasValue)
                UpdateTimeToNextLive(_data.ActualTime);
        }

        /// <summary>
        /// Guarantees an entry, starting at zero, for each of four bonus pack ids, so later lookups
        /// by id can find them.
        /// </summary>
        private void InitBonuses()
        {
            if (_data.BonusPacks.All(x => x.ObjectId != "pack_dynamitBundle"))
                _data.BonusPacks.Add(new AmountObject {Amount = 0, ObjectId = "pack_dynamitBundle"});
            if (_data.BonusPacks.All(x => x.ObjectId != "pack_spider"))
                _data.BonusPacks.Add(new AmountObject {Amount = 0, ObjectId = "pack_spider"});
            if (_data.BonusPacks.All(x => x.ObjectId != "pack_bombAndSpider"))
				_data.BonusPacks.Add(new AmountObject{Amount = 0, ObjectId = "pack_bombAndSpider"});
			if (_data.BonusPacks.All(x => x.ObjectId != "pack_shovel"))
				_data.BonusPacks.Add(new AmountObject {Amount = 0, ObjectId = "pack_shovel"});
        }

        /// <summary>
        /// Only entries whose id is the Match3 object count, as lives. For example, with 3 lives
        /// and a max of 5, a grant of 2 passes and a grant of 3 fails. Null or empty input passes.
        /// </summary>
        public bool CanTakeBonus(params AmountObject[] bonusPacks)
        {
            if (bonusPacks == null || !bonusPacks.Any())
                return true;
            
            return bonusPacks.Where(x => x.ObjectId == StaticObjects.Match3.ToString()).Sum(x => x.Amount) + Lives <= MaxLivesCount;
        }

        public void TakeLife()
        {
            if (IsFullLives)
                throw new Exception("Match 3 lives is full u can't add more lives");

            Lives++;
        }

        public bool IsFullLives
        {
            get {return Lives >= _staticMatch3Data.MaxLivesCount;}
        }
        /// <summary>
        /// Spends the price before touching lives. A full count needs no regeneration, so the
        /// deadline is cleared.
        /// </summary>
        public void SetFullLives(Steward steward)
        {
            steward.Spend(LivesPackPrice);
            Lives = _staticMatch3Data.MaxLivesCount;
            _data.TimeToNextLive = null;
            _commandRegistrator.RegisterCommand(CommandNames.Match3RefilLives, CommandArgs.Empty);
        }

        public bool InGame
        {
            get { return _data.InGame; }
        }

        /// <summary>
        /// With the unlimited booster, zero lives is allowed and nothing is deducted, but the round
        /// still ends.
        /// </summary>
        public void WasteLive()
        {
            if (!_data.InGame)
                throw new Exception("Game not started");

            if (Lives <= 0 && !_player.BoosterKeeper.HasUnlimitedMatch3LifeBooster)
                throw new Exception($"Can't waste live. Live is allready {Lives}");

            if (!_player.BoosterKeeper.HasUnlimitedMatch3LifeBooster) Lives--;
            _data.InGame = false;
            // An existing deadline is kept, so a loss never delays a life that is already
            // regenerating.
            if (!_data.TimeToNextLive.HasValue)
                UpdateTimeToNextLive(_timeReader.Time);
            _commandRegistrator.RegisterCommand(CommandNames.Match3WasteLive, CommandArgs.Empty);
        }

        public void Win(Steward steward, AmountObject bonusReward)
        {
            if (!_data.InGame)
                throw new Exception("Game not started");
            _data.InGame = false;

            // The reward comes from the level just played, and the extra reward is merged into it.
            var objectPack = RewardObjectPack;
            objectPack.AddResources(bonusReward);
            steward.TakeObjectPack(objectPack);

            // Captured before the increment, so OnEnd reports the finished level, not the next
            // one.
            var level = Level;
            Level++;
            _commandRegistrator.RegisterCommand(CommandNames.Match3Win, new Match3WinArgs{BonusReward = bonusReward});
            OnEnd(new GameEventArgs {EventTime = _timeReader.Time, Level = level});
            OnLevelChange();
        }

        public void BuyMoves(Steward steward)
        {
            if (!_data.InGame)
                throw new Exception("Game not started");

            var packPrice = MovesPackPrice.Price.ToDto();
            if (!steward.EnoughtTo(packPrice))
                throw new InvalidOperationException("Not enough resources or items for purchase this Movespack");

            steward.Spend(packPrice);
            // Each purchase in a round moves to the next price tier; see MovesPackPrice.
            _movesPackPriceCounter = MovesPackPriceCounter + 1;
            _commandRegistrator.RegisterCommand(CommandNames.Match3BuyMoves, CommandArgs.Empty);
            OnBuyMoves();
        }

        /// <summary>
        /// Creates and stores an empty stats object on first access, so callers never see null.
        /// </summary>
        public Match3Stats Stats
        {
            get
            {
                _data.Stats = _data.Stats ?? new Match3Stats();
                return _data.Stats;
            }
        }


         
        public MovePack MovesPack
        {
            get { return _staticMatch3Data.MovesPack; }
        }

        public MovePackPrice MovesPackPrice {
            get
            {
                var pricePacks = _staticMatch3Data.MovesPack.MovePackPrices;
                // A counter past the end keeps charging the last tier. For example, with three
                // prices, counters 0, 1 and 2 map to their own entries, and counter 5 uses the
                // third.
                if (MovesPackPriceCounter > pricePacks.Length - 1)
                    return pricePacks.Last();

                return pricePacks[MovesPackPriceCounter];
            }
        }

        public PricePack LivesPackPrice
        {
            get { return _staticMatch3Data.LivesPackPrice.ToDto(); }
        }

        public ObjectPack RewardObjectPack
        {
            // First throws if no static level matches the current Level, for example after the
            // final level is won.
            get { return (_staticMatch3Data.Levels.First(x => x.Level == Level) as StaticData.Match3Level).Reward.ToDto(); }
        }

        public bool IsAllLevelsComplete
        {
            // Level moves one past the highest static level after the last win. With levels 1 to
            // 20, Level 21 means all are complete.
            get { return Level == _staticMatch3Data.Levels.Max(x => x.Level) + 1; }
        }

        private void UpdateTimeToNextLive(DateTime onTime)
        {
            if (IsFullLives)
            {
                _data.TimeToNextLive = null;
                return;
            }
            // Callers pass the previous deadline, not the current time, when catching up, so no
            // time is lost between lives.
            _data.TimeToNextLive = onTime.AddSeconds(_staticMatch3Data.TimePerOneLiveRegeneration);
        }

        public DateTime? TimeToFullLives
        {
            get
            {
                var timeToNextLive = _data.TimeToNextLive;
                if (!timeToNextLive.HasValue)
                    return null;
                
                // The first missing life arrives at the next deadline and each other one a period
                // later. With max 5, 2 lives and a 1800 s period, this is the deadline plus 3600
                // s.
                return timeToNextLive.Value
                    .AddSeconds(_staticMatch3Data.TimePerOneLiveRegeneration*(_staticMatch3Data.MaxLivesCount - Lives -1));
            }
        }
        
        public DateTime? TimeToNextLive
        {
            get { return _data.TimeToNextLive; }
        }

        public void Heartbeat()
        {
            Actualize();
        }

        public void Actualize()
        {
            var time = _timeReader.Time;

            if (_data.ActualTime < _timeReader.Time)
            {
                // A null deadline compares false, so the loop stops once lives are full or the
                // next deadline is still in the future. For example, with a 600 s period, a
                // deadline of 10:00, the time 10:25 and 1 of 5 lives, the loop yields 4 lives and
                // a next deadline of 10:30.
                while (TimeToNextLive <= time)
                {
                    Lives++;
                    UpdateTimeToNextLive(TimeToNextLive.Value);
                }
				_data.ActualTime = time;
            }
            else
            {
                // If the clock has not moved forward, no lives are granted; only the stored time
                // is overwritten.
                _data.ActualTime = time;
            }
        }

        public void StartGame(params string[] bonusPacks)
        {
            // Catches up regeneration first, so lives earned while idle count toward the check
            // below.
            Actualize();
            if (Lives <= 0 && !_player.BoosterKeeper.HasUnlimitedMatch3LifeBooster)
                throw new Exception($"Can't start the new game. Lives count must be greater than 0. Actual Lives count {Lives}");
            if (IsAllLevelsComplete)
                throw new Exception("Can't start the new game. All levels completed");

            _movesPackPriceCounter = 0;
            // Runs before InGame is set, so a rejected bonus leaves the game not started.
            PrepareBonusesForStartGame(bonusPacks);
            _data.InGame = true;
            _commandRegistrator.RegisterCommand(CommandNames.Match3StartGame, new Match3StartGameArgs{BonusPacks = bonusPacks});
            OnStart(new OnStartGameEventArgs{Bonuses = bonusPacks, EventTime = _timeReader.Time, Level = Level});
        }

        public int Level
        {
            get { return _data.Level; }
            private set { _data.Level = value; }
        }

        public int MaxLivesCount
        {
            get { return _staticMatch3Data.MaxLivesCount; }
        }

        public int GameLevel
        {
            // One less than Level.
            get { return Level - 1; }
        }

        public int Lives
        {
            get { return _data.Lives; }
            // Clamps to the range 0 to MaxLivesCount and raises OnLivesChange only when the stored
            // value actually changes.
            private set
            {
                var livesCount = value;

                if (livesCount >= _staticMatch3Data.MaxLivesCount)
                    livesCount = _staticMatch3Data.MaxLivesCount;

                if (livesCount < 0)
                    livesCount = 0;

                if (livesCount == _data.Lives)
                    return;

                _data.Lives = livesCount;
                OnLivesChange(this, _data.Lives);
            }
        }

        public JaltaBex.Shared.Dto.Entity.Match3 Data {
            get {return _data;}
        }

        public bool IsNotificationEnabled()
        {
            return Lives > 3;
        }

        public List<AmountObject> BonusPacks
        {
            get { return _data.BonusPacks; }
        }

        public int MovesPackPriceCounter
        {
            get { return _movesPackPriceCounter; }
        }

        private void PrepareBonusesForStartGame(params string[] bonusPacks)
        {
            if (bonusPacks == null || !bonusPacks.Any()) return;

            // Every pack is checked before any is taken, so a refusal leaves them all.
            if (bonusPacks.Any(p => !BonusPacks.Any(x => x.ObjectId == p && x.Amount >= bonusPacks.Count(y => y == p))))
                throw new Exception("Bonus pack not found or not enought items");

            // After the check above, each occurrence in the request takes one unit. For example, a
            // shovel requested twice needs at least 2 and ends with 2 fewer.
            foreach (var bonusPack in bonusPacks)
            {
                var bonus = BonusPacks.FirstOrDefault(x => x.ObjectId == bonusPack && x.Amount >= 1);
                if (bonus == null)
                    throw new Exception("Bonus pack not found or not enought items");

                bonus.Amount = bonus.Amount - 1;
            }
        }

        public void UseShovel()
        {
            // Takes one shovel unit. Unlike the other round actions, it does not check InGame.
            var bonus = BonusPacks.FirstOrDefault(x => x.ObjectId == "pack_shovel" && x.Amount >= 1);
            if (bonus == null)
                throw new Exception("Bonus pack not found or not enought items");

            bonus.Amount = bonus.Amount - 1;

            _commandRegistrator.RegisterCommand(CommandNames.Match3UseShovel, CommandArgs.Empty);
            OnUseShovel();
        }

        public void AddBonusPacks(params AmountObject[] bonusPacks)
        {
            if (bonusPacks == null || !bonusPacks.Any())
                return;

            foreach (var bonusPack in bonusPacks)
            {
                // Match3 grants are lives, added one at a time through TakeLife, which throws when
                // lives are full. A grant larger than the free slots therefore fails partway,
                // after adding some lives; CanTakeBonus checks this beforehand.
                if (bonusPack.ObjectId == StaticObjects.Match3.ToString())
                {
                    for (int i = 0; i < bonusPack.Amount; i++)
                        TakeLife();
                    continue;
                }

                // Merges into an existing entry with the same id, otherwise appends a new entry
                // with the id and amount.
                var bonus = BonusPacks.FirstOrDefault(x => x.ObjectId == bonusPack.ObjectId);
                if (bonus != null)
                    bonus.Amount += bonusPack.Amount;
                else
                    BonusPacks.Add(new AmountObject { ObjectId = bonusPack.ObjectId, Amount = bonusPack.Amount });
            }
            // Raised once per call, even when only lives were granted.
            OnBonusChange(this);
        }
    }
}
