/*
 * Wraps one stored garden record and moves its slots through the phases Empty, then Plotlet
 * (Plant), then Plant (Grow). Every change is written straight into the shared record and then
 * reported to the command registrator. The slots are built once, in record order, and each slot is
 * linked to the slot before it, which decides whether it is locked. Actualize must be called
 * against the current time so the watering cycle advances. TakeAward succeeds only after every
 * slot has reached the Plant phase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Commands;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData;
using ObjectPack = JaltaBex.Shared.Dto.Entity.ObjectPack;
// ReSharper disable ForCanBeConvertedToForeach

namespace JaltaBex.Shared.Bl
{
    public class Garden
    {
        /// <summary>
        /// OnNeedsWateringPlant is raised only by Actualize, OnWatering after a successful
        /// Watering, and OnPlanted by Plant just before its command is registered.
        /// </summary>
        public event EventHandler OnNeedsWateringPlant;
        public event EventHandler OnWatering;
        public event EventHandler OnPlanted;

        private readonly IStaticStorage _staticStorage;
        /// <summary>
        /// Null for the first garden in the chain; IsAvailable reads its completion.
        /// </summary>
        private readonly Garden _previesGarden;
        private readonly ITimeReader _timerReader;
        private readonly ICommandRegistrator _commandRegistrator;
        /// <summary>
        /// All state changes go into this record directly, so anyone holding the same record sees
        /// them without a copy step.
        /// </summary>
        private readonly Dto.Entity.Garden _data;

        public List<GardenSlot> Slots { get; private set; }

        /// <summary>
        /// Order of _data.GardenSlots matters: each wrapper keeps the one before it, and the first
        /// gets null, so slot 0 can never be locked.
        /// </summary>
        private void InitSlots()
        {
            var slots = new List<GardenSlot>();
            GardenSlot previusSlot = null;

            foreach (var dataSlot in _data.GardenSlots)
            {
                var slot = new GardenSlot(dataSlot, previusSlot);
                slots.Add(slot);
                previusSlot = slot;
            }
            Slots = slots;
        }

        public long WateringPeriod => _staticStorage.StaticData.Gardener.WateringPeriod;
        /// <summary>
        /// Empty slots are excluded because MakeAllSlotsNeedingInWatering sets the flag on every
        /// slot, including empty ones.
        /// </summary>
        public bool IsNeedsWatering => _data.GardenSlots.Any(x => x.Phase != GardenSlotPhases.Empty && x.NeedWatering);
        public bool IsNeedsGrowing => _data.GardenSlots.Any(x => x.Phase == GardenSlotPhases.Plotlet);

        public Garden(Dto.Entity.Garden data, IStaticStorage staticStorage, Garden previes, ITimeReader timerReader, ICommandRegistrator commandRegistrator)
        {
            _data = data;
            _staticStorage = staticStorage;
            _previesGarden = previes;
            _timerReader = timerReader;
            _commandRegistrator = commandRegistrator;
            InitSlots();
        }

        private void MakeAllSlotsNeedingInWatering()
        {

            foreach (var slot in Slots)
            {
                slot.Data.NeedWatering = true;
            }
        }

        /// <summary>
        /// MaxValue means no watering is due while all slots are empty. Otherwise, with a last
        /// watering at 12:00:00 and a period of 3600 seconds, the result is 13:00:00.
        /// </summary>
        public DateTime WateringTime
        {
            get
            {
                var result = DateTime.MaxValue;
                if (_data.GardenSlots.Any(x => x.Phase != GardenSlotPhases.Empty))
                    result = _data.LastWateringTime.AddSeconds(WateringPeriod);
                return result;
            }
        }

        /// <summary>
        /// When the period has elapsed, the cycle restarts at the current time rather than at
        /// last+period, so several missed periods count as one. Example: period 3600, last 10:00,
        /// now 12:30 gives a new start of 12:30 and the next due time 13:30.
        /// </summary>
        public void Actualize()
        {
            if (_data.LastWateringTime.AddSeconds(WateringPeriod) <= _timerReader.Time)
            {
                _data.LastWateringTime = _timerReader.Time;
                MakeAllSlotsNeedingInWatering();
                _data.LastWateringTime = _timerReader.Time;

                OnNeedsWateringPlant?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// True for a garden with no slots, since All on an empty sequence is true.
        /// </summary>
        public bool IsCompleted => _data.GardenSlots.All(x => x.Phase == GardenSlotPhases.Plant);

        public bool IsAvailable => _previesGarden is null || _previesGarden.IsCompleted;

        /// <summary>
        /// The slot throws before anything is registered or raised if it does not need watering, so
        /// a failed call leaves no command behind.
        /// </summary>
        public void Watering(int slotNumber)
        {
            this[slotNumber].Watering(_staticStorage.StaticData.Gardener);
            _commandRegistrator.RegisterCommand(CommandNames.GardenWatering, new GardenWateringArgs { GardenId = Id, Number = slotNumber });
            OnWatering?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Looks up by the slot's Number, not its list position; throws a plain Exception when
        /// there is no match.
        /// </summary>
        public GardenSlot this[int slotNumber]
        {
            get
            {
                var result = Slots.FirstOrDefault(x => x.Number == slotNumber);
                if (result is null)
                    throw new Exception($"Slot with number {slotNumber} not found in garden {_data.Id}");
                return result;
            }
        }

        /// <summary>
        /// Checks only the phase; lock and garden availability are enforced by Gardener.Plant,
        /// which calls this.
        /// </summary>
        public void Plant(int slotNumber)
        {
            GardenSlot slot = this[slotNumber];
            if (slot.Phase != GardenSlotPhases.Empty)
                throw new InvalidOperationException($"Can't plant in slot {slotNumber}. Current phase is {slot.Phase}. Need to be {GardenSlotPhases.Empty}");

            slot.Data.Phase = GardenSlotPhases.Plotlet;

            OnPlanted?.Invoke(this, EventArgs.Empty);
            _commandRegistrator.RegisterCommand(CommandNames.GardenPlant, new GardenPlantArgs { GardenId = Id, SlotNumber = slotNumber });
        }

        /// <summary>
        /// Makes one weighted draw from GrowRewardTable per plant and merges the results into one
        /// pack; a count of 0 yields an empty pack. With MaxAmount set, Random.Next excludes its
        /// upper bound, so Amount 2 and MaxAmount 5 gives 2, 3 or 4.
        /// </summary>
        private ObjectPack GenerateRewards(int plantsCount)
        {
            var result = ObjectPack.Empty();
            Random rng = RandomExtension.Rng;
            for (var i = 0; i < plantsCount; i++)
            {
                var randomWeightedIndex = RandomExtension.GetRandomOneOfLineByWeight(rng, _staticStorage.StaticData.Gardener.GrowRewardTable.Select(x => ((int)x.Weight)).ToArray());
                var itemDrop = _staticStorage.StaticData.Gardener.GrowRewardTable[randomWeightedIndex];
                var amount = !itemDrop.MaxAmount.HasValue ? itemDrop.Amount : RandomExtension.Rng.Next((int)itemDrop.Amount, (int)itemDrop.MaxAmount.Value);
                var plantReward = (new Dto.Entity.AmountObject { ObjectId = itemDrop.ObjectId, Amount = amount }).ToObjectPack(_staticStorage);
                result.Join(plantReward);
            }

            return result;
        }

        /// <summary>
        /// A null plantId picks a weighted random plant, and null rewards triggers one reward draw.
        /// The plant and rewards actually used are put into the registered command, so the outcome
        /// is recorded rather than re-rolled.
        /// </summary>
        public void Grow(int slotNumber, ObjectPack rewards = null, string plantId = null)
        {
            GardenSlot slot = this[slotNumber];
            if (slot.Phase != GardenSlotPhases.Plotlet)
                throw new InvalidOperationException($"Can't grow in slot {slotNumber} in garden {_data.Id}. Current phase is {slot.Phase}. Need to be {GardenSlotPhases.Plotlet}");

            if (plantId is null)
            {
                var randomWeightedIndex = RandomExtension.GetRandomOneOfLineByWeight(RandomExtension.Rng, _staticStorage.StaticData.Plants.Select(x => (x.Weight)).ToArray());
                var plant = _staticStorage.StaticData.Plants[randomWeightedIndex];
                slot.Data.PlotId = plant.Id;
            }
            else
            {
                slot.Data.PlotId = plantId;
            }

            slot.Data.Phase = GardenSlotPhases.Plant;
            rewards ??= GenerateRewards(1);
            slot.Data.Reward = rewards;
            _commandRegistrator.RegisterCommand(CommandNames.GardenGrow, new GardenGrowArgs { GardenId = Id, Rewards = rewards, SlotNumber = slotNumber, PlantId = slot.Data.PlotId });
        }

        public string Id => _data.Id;

        /// <summary>
        /// Changes no state; when all slots are in the Plant phase it registers the award and
        /// returns true, and otherwise it throws, so it never returns false.
        /// </summary>
        public bool TakeAward()
        {

           if (Slots.All(x=>x.Phase==GardenSlotPhases.Plant))
           {
               _commandRegistrator.RegisterCommand(CommandNames.GardenAward, new GardenAwardArgs { GardenId = Id });
               return true;
           }
            throw new Exception("Garden with id "+Id+" has empty slots or plotlets");
        }
        /// <summary>
        /// Because a slot is locked while its predecessor is Empty, this returns the furthest slot
        /// that can be acted on; it is null only when there are no slots.
        /// </summary>
        public GardenSlot CurrentSlot => Slots.LastOrDefault(x => !x.IsLock);
    }
}
