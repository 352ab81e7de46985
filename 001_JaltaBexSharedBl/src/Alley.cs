/*
 * Builds a chain of Hill objects from an alley's static definition and its saved record, and
 * tracks star progress across all their slots. Each hill is linked to the one before it, and slot
 * change events are routed back here. A character slot with no next stage settles its option in
 * the zoo, and then progress is recomputed. Availability depends on the park and on the previous
 * alley being completed. TakeReward hands out the alley reward once and records a command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Commands;
using JaltaBex.Shared.StaticData;
using ObjectPack = JaltaBex.Shared.Dto.Entity.ObjectPack;
using Action = JaltaBex.Shared.Dto.Entity.Action;


namespace JaltaBex.Shared.Bl
{
	public class Alley
	{
		private readonly StaticData.Alley _staticData;
		private readonly Dto.Entity.Alley _data;
		public readonly Progress Progress;
		private readonly Alley _previusAlley;
		private readonly Park _park;
		private readonly IStaticStorage _staticStorage;
		private readonly ICommandRegistrator _commandRegistrator;
	    private readonly ITimeReader _timeReader;
		private readonly Zoo _zoo;

		public Alley(StaticData.Alley staticData, Dto.Entity.Alley data, Alley previus, Park park, IStaticStorage staticStorage, ICommandRegistrator commandRegistrator, ITimeReader timeReader, Zoo zoo)
		{
			_staticData = staticData;
			_previusAlley = previus;
			_park = park;
			_staticStorage = staticStorage;
			_commandRegistrator = commandRegistrator;
		    _timeReader = timeReader;
			_zoo = zoo;
			_data = data;

			// InitHills must come first, because RecalculateProgress reads Hills.
			InitHills();

			Progress = new Progress();
			RecalculateProgress();
		}
		/// <summary>
		/// Recomputed from scratch each time: Max sums every slot's StarsCount and Current sums
		/// StarsSpended. E.g. two 3-star slots with 1 and 3 spent give 4 of 6.
		/// </summary>
		private void RecalculateProgress()
		{
			var progressMax = 0;
			var progressCurrent = 0;
			foreach (var hill in Hills)
			{
				foreach (var slot in hill.Slots)
				{
					progressMax += slot.StarsCount;
					progressCurrent += slot.StarsSpended;
				}
			}
			Progress.Max = progressMax;
			Progress.Current = progressCurrent;
		}

		private void InitHills()
		{
			Hill prev = null;
			var hills = new List<Hill>();
			foreach (var staticDataHill in _staticData.Hills)
			{
				// A static hill with no saved entry gets a new one appended to the record. Saved
				// entries with no static hill keep their data but get no Hill object.
				var hillData = _data.Hills.FirstOrDefault(x => x.Id == staticDataHill.Id);
				if (hillData == null)
				{
					hillData = ParkManager.CreateDtoHillFromStaticData(staticDataHill);
					_data.Hills.Add(hillData);
				}
				var hill = new Hill(staticDataHill, hillData, prev, this, _staticStorage, _commandRegistrator, _timeReader);
				// Only the slots that exist at this point are subscribed.
				hill.Slots.ToList().ForEach(x => x.OnChange += OnAnySlotChange);
				hills.Add(hill);
				prev = hill;
			}
			Hills = hills.AsReadOnly();
		}

		private void OnAnySlotChange(object sender, EventArgs eventArgs)
		{
			var slot = (Slot) sender;
			// A character slot with no further stage settles its current option in the zoo before
			// progress is updated.
			if (slot.IsCharachterSlot && !slot.HasNextStage)
			{
				_zoo.Settle(slot.CurrentOption);
			}
			RecalculateProgress();
		}

		public ReadOnlyCollection<Hill> Hills { get; private set; }

		public bool IsCompleted => Hills.All(x=>x.IsCompleted);

		public bool IsRewardTaked => _data.IsRewardTaked;

	    public string BackgroundId => _staticData.BackgroundId;

		public int BackgroundM3Id => _staticData.BackgroundM3Id;

		public ObjectPack Reward => _staticData?.Reward.ToDto();

		public bool IsComingSoon => _staticData.ComingSoon;

		public void TakeReward(Steward steward)
		{
			if (IsRewardTaked)
			{
				throw new InvalidOperationException($"Can't take reward for completing alley - {_staticData.Id}. The reward is allready taked.");
			}
			if (!IsCompleted)
			{
				throw new InvalidOperationException($"Can't take reward for completing alley - {_staticData.Id}. Alley is not completed yet.");
			}
			// An empty reward skips the steward, but the alley is still marked rewarded and the
			// command is still recorded.
			if (!Reward.IsNullOrEmpty())
			{
				steward.TakeObjectPack(Reward);
			}
			_data.IsRewardTaked = true;
			_commandRegistrator.RegisterCommand(CommandNames.AlleyTakeReward, new AlleyTakeRewardArgs()
			{
				AlleyId = Id,
				ParkId = _park.Id
			});
		}

		public Hill this[string hillId] => Hills.FirstOrDefault(x => x.Id == hillId);
		public Hill this[int hillIndex]
		{
			get
			{
				// An out-of-range index gives null rather than throwing, matching the id indexer
				// for unknown ids.
				if (!Hills.ContainsIndex(hillIndex))
				{
					return null;
				}
				return Hills[hillIndex];
			}
		}
		public bool IsAvailable => Park.IsAvailable && (_previusAlley == null || _previusAlley.IsCompleted);

		/// <summary>
		/// Returns the last available hill in static order, or null when none is available.
		/// </summary>
		public Hill CurrentHill => Hills.LastOrDefault(x => x.IsAvailable);

		public string Id => _data.Id;

		public Park Park => _park;
	}
}
