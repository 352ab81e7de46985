/*
 * Wraps a saved slot and its static stage list, with the owning hill deciding whether the slot is
 * available. ChangeStage first checks availability, that a next stage exists and that the option
 * index is valid. It then spends the stage price through the steward, stores the chosen option and
 * advances StageIndex. Last, it registers a HillSlotChangeStage command with the park, alley and
 * hill ids and raises OnChange. Star totals are read from the Stars resources in each stage's
 * price.
 */
using System;
using System.Linq;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Commands;
using JaltaBex.Shared.StaticData;
using JaltaBex.Shared.StaticData.Types;

namespace JaltaBex.Shared.Bl
{
    /// <summary>
    /// A hill slot that is built up stage by stage; StageIndex counts the stages done, and each
    /// stage's price in stars counts toward the alley's progress.
    /// </summary>
    public class Slot
    {
        private readonly Dto.Entity.Slot _data;
        private readonly StaticData.Slot _staticData;
        private readonly Hill _hill;
        private readonly ICommandRegistrator _commandRegistrator;

        public event EventHandler OnChange;

        public Slot(Dto.Entity.Slot data, StaticData.Slot staticData, Hill hill, IStaticStorage staticStorage, ICommandRegistrator commandRegistrator)
        {
            _data = data;
            _staticData = staticData;
            _hill = hill;
            _commandRegistrator = commandRegistrator;
        }

        public int Number => _data.Number;

        public int CurrentStageIndex => _data.StageIndex;

        public string CurrentOption => _data.Option;

        public bool IsCharachterSlot => _staticData.Type == SlotType.Character;

        public bool IsAvailable => _hill.IsAvailable;

        /// <summary>
        /// StageIndex equal to the stage count means every stage is built. With 3 stages and index
        /// 3 there is no next stage, and NextStage is null.
        /// </summary>
        public bool HasNextStage => _data.StageIndex < _staticData.Stages.Count;

        public SlotStage NextStage => HasNextStage ? _staticData.Stages[_data.StageIndex] : null;

        public int StarsCount => _staticData.Stages.Sum(StarsOf);

        /// <summary>
        /// Take(StageIndex) covers only the stages already built. Stage prices of 5, 10 and 20
        /// stars with StageIndex 2 give 15 out of a StarsCount of 35.
        /// </summary>
        public int StarsSpended => _staticData.Stages.Take(_data.StageIndex).Sum(StarsOf);

        private static int StarsOf(SlotStage stage)
        {
            // The float sum is cast to int, which truncates it. A price with no Stars entry counts
            // as 0.
            return (int) stage.Price.Resources.Protect().Where(x => x.ObjectId == StaticObjects.Stars.ToString()).Sum(x => x.Amount);
        }

        /// <summary>
        /// Pays the next stage's price and builds the chosen option; nothing changes when the
        /// price can't be paid.
        /// </summary>
        public void ChangeStage(int optionIndex, Steward steward)
        {
            if (!IsAvailable)
                throw new InvalidOperationException($"Can't change stage of slot {Number} on hill {_hill.Id}. Hill is not available");
            if (!HasNextStage)
                throw new InvalidOperationException($"Can't change stage of slot {Number} on hill {_hill.Id}. No next stage");
            var stage = NextStage;
            if (!stage.Options.ContainsIndex(optionIndex))
                throw new ArgumentOutOfRangeException(nameof(optionIndex), optionIndex, null);

            // All three checks run before spending, so a bad option index or a hill that isn't
            // available costs nothing.
            steward.Spend(stage.Price.ToDto());
            _data.Option = stage.Options[optionIndex];
            _data.StageIndex++;
            // The command carries the option index, not the option value, so whoever replays it
            // must use the same stage list.
            _commandRegistrator.RegisterCommand(CommandNames.HillSlotChangeStage, new HillSlotChangeStageArgs
            {
                ParkId = _hill.Alley.Park.Id,
                AlleyId = _hill.Alley.Id,
                HillId = _hill.Id,
                Number = Number,
                OptionIndex = optionIndex
            });
            OnChange?.Invoke(this, EventArgs.Empty);
        }
    }
}
