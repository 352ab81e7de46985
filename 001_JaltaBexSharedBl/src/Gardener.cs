/*
 * Builds the player's gardens in the order of the static garden list, creating and appending a
 * record for any garden the player lacks. Each garden is chained to the one before it, so a garden
 * becomes available once its predecessor is complete. On top of the Garden operations it adds
 * player-level rules: plant cost, lock and availability checks, and moving slot rewards into the
 * player's steward. Actualize passes the clock check on to every garden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData;
using Garden = JaltaBex.Shared.Bl.Garden;
using System.Collections.ObjectModel;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Commands;
using ObjectPack = JaltaBex.Shared.Dto.Entity.ObjectPack;
using PricePack = JaltaBex.Shared.Dto.Entity.PricePack;

namespace JaltaBex.Shared.Bl
{
    public class Gardener
    {
        private readonly Dto.Entity.Player _dtoPlayer;
        private readonly ITimeReader _timeReader;
        private readonly Player _player;
        private readonly IStaticStorage _staticStorage;
        private readonly ICommandRegistrator _commandRegistrator;

        public Gardener(Dto.Entity.Player dtoPlayer, ITimeReader timeReader, Player player, IStaticStorage staticStorage, ICommandRegistrator commandRegistrator)
        {
            _dtoPlayer = dtoPlayer;
            _timeReader = timeReader;
            _player = player;
            _staticStorage = staticStorage;
            _commandRegistrator = commandRegistrator;
            // Runs after all fields are set because it needs the static storage and time reader,
            // and it may add entries to dtoPlayer.Gardens.
            InitGardens(dtoPlayer);
        }

        public ReadOnlyCollection<Garden> Gardens { get; private set; }

        public void Actualize()
        {
            foreach (var garden in Gardens)
            {
                garden.Actualize();
            }
        }

        /// <summary>
        /// Records are matched to static gardens by Id; player records with no static counterpart
        /// are not wrapped. The resulting order follows the static data, not the player list.
        /// </summary>
        private void InitGardens(Dto.Entity.Player dtoPlayer)
        {
            Garden previusGarden = null;
            var gardens = new List<Garden>();
            foreach (var staticGarden in _staticStorage.StaticData.Gardens)
            {
                var dtoGarden = dtoPlayer.Gardens.FirstOrDefault(x => x.Id.Equals(staticGarden.Id));
                if (dtoGarden is null)
                {
                    dtoGarden = CreateDtoGardenFromStatic(staticGarden);
                    dtoPlayer.Gardens.Add(dtoGarden);
                }
                Garden currentGarden = new Garden(dtoGarden, _staticStorage, previusGarden, _timeReader, _commandRegistrator);
                gardens.Add(currentGarden);
                previusGarden = currentGarden;
            }
            Gardens = gardens.AsReadOnly();
        }

        /// <summary>
        /// For CountSlots 3 this gives slots 0, 1 and 2, all Empty, with IsLock false, true and
        /// true. LastWateringTime is set to now, so the first watering falls due one period later.
        /// </summary>
        private Dto.Entity.Garden CreateDtoGardenFromStatic(StaticData.Garden staticGarden)
        {
            var gardenSlots = new List<Dto.Entity.GardenSlot>();
            for (var i = 0; i < staticGarden.CountSlots; i++)
            {
                gardenSlots.Add(new Dto.Entity.GardenSlot
                {
                    IsLock = i != 0,
                    Number = i,
                    Phase = GardenSlotPhases.Empty
                });
            }
            return new Dto.Entity.Garden
            {
                Id = staticGarden.Id,
                LastWateringTime = _timeReader.Time,
                GardenSlots = gardenSlots
            };
        }

        public void Grow(Garden garden, int slotNumber, ObjectPack rewards = null, string plantId = null)
        {
            garden.Grow(slotNumber, rewards, plantId);
        }

        /// <summary>
        /// Goes to the slot directly, so Garden.OnWatering is not raised here, though the same
        /// GardenWatering command is registered.
        /// </summary>
        public void Watering(string gardenId, int slotNumber)
        {
            this[gardenId][slotNumber].Watering(_staticStorage.StaticData.Gardener);
            _commandRegistrator.RegisterCommand(CommandNames.GardenWatering, new GardenWateringArgs { GardenId = gardenId, Number = slotNumber });
        }

        /// <summary>
        /// Checks run in order: garden availability, slot lock, then affordability. The price is
        /// spent only after garden.Plant succeeds, so a slot that is not Empty costs nothing. An
        /// empty price pack skips both the check and the spend.
        /// </summary>
        public void Plant(Garden garden, int slotNumber)
        {
            if (!garden.IsAvailable)
                throw new InvalidOperationException("Can't plant on garden "+garden.Id+". Not avaible yet!");
            if (garden[slotNumber].IsLock) 
                throw new InvalidOperationException($"Can't plant on garden {garden.Id}:{slotNumber}. Slot is locked");
            
            PricePack pricePack = _staticStorage.StaticData.Gardener.GrowPrice.ToDto();
            if (!pricePack.IsNullOrEmpty() && !_player.Steward .EnoughtTo(pricePack)) 
            {
                throw new InvalidOperationException("Can't plant for garden " + garden.Id+". Not enough resources");
            }
            garden.Plant(slotNumber);
            if (!pricePack.IsNullOrEmpty())
            {
                _player.Steward.Spend(pricePack);
            }
        }

        public Garden this[string gardenId]
        {
            get 
            {
                var result = Gardens.FirstOrDefault(garden => garden.Id.Equals(gardenId));
                if (result is null)
                    throw new Exception("Garden " + gardenId + " not found.");
                return result;
            }
        }

        /// <summary>
        /// Availability follows the completion chain, so this is the furthest garden that has been
        /// reached; it is null if none is available.
        /// </summary>
        public Garden CurrentGarden => Gardens.LastOrDefault(x => x.IsAvailable);

        /// <summary>
        /// The reward is set to null after it is handed to the steward, so HasReward turns false
        /// and a second call throws. The GardenAward command here carries the slot number, unlike
        /// the one from Garden.TakeAward.
        /// </summary>
        public void TakeReward(string gardenId, int slotNumber)
        {
            GardenSlot slot = this[gardenId][slotNumber];
            if (!slot.HasReward)
                throw new InvalidOperationException($"Garden slot {gardenId}:{slotNumber} does't has reward!");

            _player.Steward.TakeObjectPack(slot.Data.Reward);
            slot.Data.Reward = null;
            _commandRegistrator.RegisterCommand(CommandNames.GardenAward, new GardenAwardArgs { GardenId = gardenId, SlotNumber = slotNumber });
        }
    }
}
