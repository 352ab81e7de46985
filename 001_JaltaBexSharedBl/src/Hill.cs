/*
 * Combines a stored hill record with its static definition. It builds one Slot per static slot,
 * matched by Number, and creates any missing record. The hill counts as complete when no slot has
 * a next stage. It listens to its own slots' changes to raise OnComplete once, and to the previous
 * hill's OnComplete to raise OnAvailable once. Availability also needs the alley to be available.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Static = JaltaBex.Shared.StaticData;
using System.Collections.ObjectModel;
using JaltaBex.Shared.Dto.Commands;

namespace JaltaBex.Shared.Bl
{
    public class Hill
    {
        private readonly Static.Hill _staticData;
        private readonly Dto.Entity.Hill _data;
        private readonly Hill _previusHill;
        private readonly Alley _alley;
        private readonly Static.IStaticStorage _staticStorage;
        private readonly ICommandRegistrator _commandRegistrator;
        private readonly ITimeReader _timerReader;
        public Static.Hill StaticData => _staticData;
        public string Id => _data.Id;

        public event EventHandler OnComplete;
        public event EventHandler OnAvailable;
        public Hill(Static.Hill staticData, Dto.Entity.Hill data, Hill previusHill, Alley alley, Static.IStaticStorage staticStorage, ICommandRegistrator commandRegistrator, ITimeReader timerReader)
        {
            _staticData = staticData;
            _data = data;
            _previusHill = previusHill;
            _alley = alley;
            _staticStorage = staticStorage;
            _commandRegistrator = commandRegistrator;
            _timerReader = timerReader;
            InitSlots();
        }

        public int StarsSpended => Slots.Sum(x => x.StarsSpended);

        /// <summary>
        /// Slot order follows the static slots, and stored slots without a static match are
        /// ignored. When the hill is already complete at construction, no change handlers are
        /// attached, so OnComplete will not be raised for it.
        /// </summary>
        private void InitSlots()
        {
            var slots = new List<Slot>();
            foreach (var staticDataSlot in _staticData.Slots)
            {
                var dataSlot = _data.Slots.FirstOrDefault(x => x.Number == staticDataSlot.Number);
                if (dataSlot is null)
                {
                    dataSlot = ParkManager.CreateDtoSlotFromStaticData(staticDataSlot);
                    _data.Slots.Add(dataSlot);
                }
                var slot = new Slot(dataSlot, staticDataSlot, this, _staticStorage, _commandRegistrator);
                slots.Add(slot);
            }
            Slots = slots.AsReadOnly();
            if (_previusHill is not null)
                _previusHill.OnComplete += OnPreviousHilComplete;
            if (!IsCompleted)
                Slots.ToList().ForEach(x => x.OnChange += OnAnySlotChange);
        }

        /// <summary>
        /// Detaches itself after the first call, so OnAvailable fires at most once from this
        /// subscription.
        /// </summary>
        private void OnPreviousHilComplete(object sender, EventArgs eventArgs)
        {
            OnAvailable?.Invoke(this, EventArgs.Empty);
            if (_previusHill is not null)
                _previusHill.OnComplete -= OnPreviousHilComplete;
        }
        /// <summary>
        /// Runs on every slot change but acts only once all slots are done. It then detaches from
        /// every slot, so OnComplete is raised once.
        /// </summary>
        private void OnAnySlotChange(object sender, EventArgs eventArgs)
        {
            if (IsCompleted)
            {
                OnComplete?.Invoke(this, EventArgs.Empty);
                Slots.ToList().ForEach(x => x.OnChange -= OnAnySlotChange);
            }
        }
        public bool IsCompleted => Slots.All(x => !x.HasNextStage);

        public ReadOnlyCollection<Slot> Slots { get; private set; }

        /// <summary>
        /// Returns the first slot that still has a next stage, or the last slot once the hill is
        /// complete. It is null only when there are no slots.
        /// </summary>
        public Slot CurrentSlot
        {
            get
            {
                if (!IsCompleted)
                    return Slots.FirstOrDefault(x => x.HasNextStage);
                else
                    return Slots.LastOrDefault();
            }
        }

        /// <summary>
        /// Returns null for an unknown number, whereas the Garden indexer throws.
        /// </summary>
        public Slot this[int slotNumber] => Slots.FirstOrDefault(x => x.Number == slotNumber);

        public bool IsAvailable => Alley.IsAvailable && (_previusHill is null || _previusHill.IsCompleted);


        internal Alley Alley => _alley;

        public void Actualize()
        {
        }
    }
}
