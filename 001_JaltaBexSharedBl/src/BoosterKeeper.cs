/*
 * Keeps the live set of booster objects in step with the persisted booster and action containers.
 * Init builds the list at construction: stored boosters are built only if a matching action
 * exists, and stored rewards are built as RewardBoosters. UseBooster either lengthens an existing
 * action for the same static booster or creates and stores a new action and booster. RemoveBooster
 * drops a booster and, if static data defines a reward, stores a reward under the same guid, which
 * ClaimReward later pays out and registers as a command. GrowValue is a cached sum over
 * GrowBoosters, and it is recomputed and announced after every use and removal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto;
using JaltaBex.Shared.Dto.Commands;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData;
using JaltaBex.Shared.StaticData.Types;

using Action = JaltaBex.Shared.Dto.Entity.Action;

namespace JaltaBex.Shared.Bl
{
    public class BoosterKeeper
    {
        private readonly BoosterContainer _boosterContainer;
        private readonly ITimeReader _timeReader;
        private readonly ActionContainer _actionContainer;
        private readonly IStaticStorage _staticStorage;
        private readonly ICommandRegistrator _commandRegistrator;

        /// <summary>
        /// Each entry has the same Id as its entity in _boosterContainer.Boosters or Rewards, and
        /// every lookup below matches by that Id.
        /// </summary>
        private List<Booster> _currentBoosters;

        /// <summary>
        /// Stays null until GrowValue is first read or set.
        /// </summary>
        private BoosterValue _currentValue;

        /// <summary>
        /// Both events start with an empty delegate so they can be raised without null checks.
        /// </summary>
        public event Action<BoosterKeeper, BoosterValue> OnBoostersValueChange = delegate { };
        public event Action<BoosterKeeper> OnBoostersChange = delegate { };

        public BoosterKeeper(BoosterContainer boosterContainer, ITimeReader timeReader, ActionContainer actionContainer,
                             IStaticStorage staticStorage, ICommandRegistrator commandRegistrator)
        {
            _boosterContainer = boosterContainer;
            _timeReader = timeReader;
            _actionContainer = actionContainer;
            _staticStorage = staticStorage;
            _commandRegistrator = commandRegistrator;

            Init();
        }

        private static Booster CreateGrowBooster(Dto.Entity.Booster booster, StaticData.Booster staticBooster, Action action)
        {
            return new GrowBooster(booster.Id, booster.ObjectId, new BoosterValue(staticBooster), action);
        }

        private static Booster CreateMatch3LifeBooster(Dto.Entity.Booster booster, Action action)
        {
            return new Match3LifeBooster(booster.Id, booster.ObjectId, action);
        }

        private static Booster CreateRewardBooster(Dto.Entity.Booster booster, StaticData.Booster staticBooster)
        {
            return new RewardBooster(booster.Id, booster.ObjectId, staticBooster.Reward.ToDto());
        }

        /// <summary>
        /// Looks up static data by ObjectId and throws ArgumentException if it has no subtypes.
        /// Grow is tested before Match3 life, so data with both subtypes becomes a GrowBooster.
        /// Reward boosters are never built here.
        /// </summary>
        private Booster CreateBooster(Dto.Entity.Booster booster, Action action)
        {
            StaticData.Booster staticBooster = _staticStorage.Get<StaticData.Booster>(booster.ObjectId);

            if (!staticBooster.Subtypes.Any())
            {
                throw new ArgumentException("Booster Id-" + booster.ObjectId + " doesn't any subtypes");
            }

            if (staticBooster.IsSubtypeOf(StaticSubtypes.BoosterGrow))
            {
                return CreateGrowBooster(booster, staticBooster, action);
            }

            if (staticBooster.IsSubtypeOf(StaticSubtypes.BoosterMatch3LifeUnlimited))
            {
                return CreateMatch3LifeBooster(booster, action);
            }

            throw new NotSupportedException("Booster Id-" + booster.ObjectId + " have subtypes [" + string.Join(",", staticBooster.Subtypes.Select(x => x.ToString()).ToArray()) + "]. No one not supported.");
        }

        private void Init()
        {
            _currentBoosters = new List<Booster>();

            if (_boosterContainer.Boosters != null)
            {
                foreach (Dto.Entity.Booster booster in _boosterContainer.Boosters)
                {
                    Action action;
                    // A stored booster with no action under its Id is skipped, so it stays in the
                    // container but not in the list.
                    if (_actionContainer.TryGetAction(booster.Id, out action))
                    {
                        _currentBoosters.Add(CreateBooster(booster, action));
                    }
                }
            }

            // Rewards need no action and are built straight from static data.
            if (_boosterContainer.Rewards != null)
            {
                foreach (Dto.Entity.Booster reward in _boosterContainer.Rewards)
                {
                    _currentBoosters.Add(CreateRewardBooster(reward, _staticStorage.Get<StaticData.Booster>(reward.ObjectId)));
                }
            }
        }

        public bool HasUnlimitedMatch3LifeBooster
        {
            // Builds a sorted copy on each read and is true when at least one Match3LifeBooster is
            // held.
            get { return Select<Match3LifeBooster>().Any(); }
        }

        /// <summary>
        /// guid must be non-empty and not already used as an action id; both checks come before any
        /// state changes.
        /// </summary>
        public void UseBooster(string boosterId, string guid)
        {
            if (String.IsNullOrEmpty(guid))
            {
                throw new ArgumentNullException("guid");
            }

            if (_actionContainer.Exists(guid))
            {
                throw new InvalidOperationException(string.Format("Duplicate entry for action guid '{0}'", guid));
            }

            StaticData.Booster staticBooster = _staticStorage.Get<StaticData.Booster>(boosterId);
            DateTime serverTime = _timeReader.Time;

            // If an action already comes from this static booster, its duration is lengthened and
            // no new booster is made, so guid is not stored anywhere. For example, 3600 plus a
            // static 1800 gives 5400, which moves the end time used for sorting.
            Action actionBooster = _actionContainer.SelectBySourceObject(boosterId).FirstOrDefault();
            if (actionBooster != null)
            {
                actionBooster.Duration += staticBooster.Duration;
            }
            else
            {
                // The new action starts at the server time read above.
                actionBooster = Action.Create(guid, ActionType.ActionBooster, serverTime, staticBooster.Duration, boosterId);

                Dto.Entity.Booster boosterEntity = new Dto.Entity.Booster
                {
                    Id = guid,
                    ObjectId = boosterId,
                };
                // Created before anything is stored, so a booster kind that is not supported
                // throws with the containers untouched.
                Booster booster = CreateBooster(boosterEntity, actionBooster);
                _actionContainer.Add(actionBooster);
                _boosterContainer.Boosters.Add(boosterEntity);

                _currentBoosters.Add(booster);
            }

            // Setting GrowValue raises OnBoostersValueChange even when the sum has not changed,
            // and OnBoostersChange follows it.
            GrowValue = RecalculateGrowValue();
            OnBoostersChange(this);
        }

        /// <summary>
        /// Works only on a held RewardBooster with this Id and throws otherwise. The steward takes
        /// the pack before anything is removed, so an exception there leaves the reward in place;
        /// OnClaim fires, then the list and the container entry are removed, and the command is
        /// registered last.
        /// </summary>
        public void ClaimReward(string guid, Steward steward)
        {
            RewardBooster reward = Rewards.FirstOrDefault(x => x.Id == guid);

            if (reward == null)
            {
                throw new InvalidOperationException(string.Format("Reward with guid '{0}' not found", guid));
            }

            steward.TakeObjectPack(reward.Reward);
            reward.Claim();

            // GrowValue is left alone because RewardBoosters add nothing to the grow sum.
            _currentBoosters.Remove(reward);
            Dto.Entity.Booster rewardBooster = _boosterContainer.Rewards.FirstOrDefault(x => x.Id == guid);
            if (rewardBooster != null)
            {
                _boosterContainer.Rewards.Remove(rewardBooster);
            }

            _commandRegistrator.RegisterCommand(CommandNames.ClaimBoosterReward, new ClaimBoosterRewardArgs
            {
                Guid = guid,
            });
        }

        /// <summary>
        /// The guid must be found both in the list and in the container's Boosters, and both checks
        /// run before anything is removed. A guid already turned into a reward is in the list but
        /// not in Boosters, so removing it again throws.
        /// </summary>
        public void RemoveBooster(string guid)
        {
            Booster booster = _currentBoosters.FirstOrDefault(x => x.Id == guid);
            if (booster == null)
            {
                throw new InvalidOperationException(string.Format("Can't remove action booster. Don't exist with guid '{0}' ", guid));
            }

            Dto.Entity.Booster boosterEntity = _boosterContainer.Boosters.FirstOrDefault(x => x.Id == guid);
            if (boosterEntity == null)
            {
                throw new InvalidOperationException(string.Format("Can't remove booster. Don't exist with guid '{0}' ", guid));
            }

            _currentBoosters.Remove(booster);
            _boosterContainer.Boosters.Remove(boosterEntity);

            StaticData.Booster staticBooster = _staticStorage.Get<StaticData.Booster>(booster.BoosterId);
            // A reward is stored only when the static reward converts to a non-empty pack; it
            // reuses the booster's guid, so ClaimReward takes that same guid.
            if (!staticBooster.Reward.ToDto().IsNullOrEmpty())
            {
                Dto.Entity.Booster rewardEntity = new Dto.Entity.Booster
                {
                    Id = booster.Id,
                    ObjectId = booster.BoosterId,
                };
                _currentBoosters.Add(CreateRewardBooster(rewardEntity, staticBooster));
                _boosterContainer.Rewards.Add(rewardEntity);
            }

            GrowValue = RecalculateGrowValue();
            OnBoostersChange(this);
        }

        /// <summary>
        /// The getter computes the value on first read. The setter is public and raises
        /// OnBoostersValueChange on every set.
        /// </summary>
        public BoosterValue GrowValue
        {
            get
            {
                if (_currentValue == null)
                {
                    _currentValue = RecalculateGrowValue();
                }

                return _currentValue;
            }
            set
            {
                _currentValue = value;
                OnBoostersValueChange(this, value);
            }
        }

        public ReadOnlyCollection<T> Select<T>() where T : Booster
        {
            // Filters by runtime type and sorts with the default comparer for T, which is why each
            // concrete booster type implements IComparable of itself. The result is a copy, so
            // later list changes do not show in it.
            return _currentBoosters.Where(x => x is T).Cast<T>().OrderBy(x => x).ToList().AsReadOnly();
        }

        public T SingleOrDefault<T>() where T : Booster
        {
            // LINQ's SingleOrDefault throws InvalidOperationException when more than one booster
            // of type T is held.
            return (T) _currentBoosters.SingleOrDefault(x => x is T);
        }

        public ReadOnlyCollection<RewardBooster> Rewards
        {
            get { return Select<RewardBooster>(); }
        }

        /// <summary>
        /// Sums each part separately; one grow booster with Absolute 2 and one with Relative 10
        /// give (2, 10).
        /// </summary>
        BoosterValue RecalculateGrowValue()
        {
            BoosterValue result = new BoosterValue(0, 0);
            foreach (GrowBooster booster in Select<GrowBooster>())
            {
                result.Absolute += booster.Value.Absolute;
                result.Relative += booster.Value.Relative;
            }

            return result;
        }
    }
}
