/*
 * Builds the player's parks in static park order. Each park reuses its saved record by id, or gets
 * a new record added to the saved list. Each park is linked to the park built before it, so
 * availability follows that order. Lookups search every alley of every park in the same order, and
 * Actualize refreshes every hill.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JaltaBex.Shared.StaticData;

namespace JaltaBex.Shared.Bl
{
    /// <summary>
    /// Holds the player's parks in static-data order, each linked to the park before it.
    /// </summary>
    public class ParkManager
    {
        public ParkManager(IStaticStorage staticStorage, ITimeReader timeReader, List<Dto.Entity.Park> parks, ICommandRegistrator commandRegistrator, Zoo zoo)
        {
            Park prev = null;
            var result = new List<Park>();
            foreach (var staticPark in staticStorage.StaticData.Parks)
            {
                var parkData = parks.FirstOrDefault(x => x.Id == staticPark.Id);
                if (parkData == null)
                {
                    parkData = new Dto.Entity.Park { Id = staticPark.Id };
                    // The saved list gains the new park. A saved park with no static entry stays
                    // in the list but gets no Park.
                    parks.Add(parkData);
                }
                // The first park gets no predecessor, so it is always available.
                prev = new Park(staticPark, parkData, prev, staticStorage, commandRegistrator, timeReader, zoo);
                result.Add(prev);
            }
            Parks = result.AsReadOnly();
        }

        public ReadOnlyCollection<Park> Parks { get; }

        /// <summary>
        /// The last available park, which is the furthest the player has reached.
        /// </summary>
        public Park Current => Parks.LastOrDefault(x => x.IsAvailable);

        private IEnumerable<Alley> Alleys => Parks.SelectMany(x => x.Alleys);

        /// <summary>
        /// Null for an unknown id, like the Alley indexers.
        /// </summary>
        public Alley GetAlleyById(string alleyId) => Alleys.FirstOrDefault(x => x.Id == alleyId);

        /// <summary>
        /// An alley's indexer gives null for a hill id it lacks, so the first non-null result is
        /// returned. The result is null if no alley has that hill.
        /// </summary>
        public Hill GetHillById(string hillId) => Alleys.Select(x => x[hillId]).FirstOrDefault(x => x != null);

        public void Actualize()
        {
            foreach (var hill in Alleys.SelectMany(x => x.Hills))
            {
                hill.Actualize();
            }
        }

        public static Dto.Entity.Hill CreateDtoHillFromStaticData(StaticData.Hill staticHill)
        {
            return new Dto.Entity.Hill { Id = staticHill.Id };
        }

        public static Dto.Entity.Slot CreateDtoSlotFromStaticData(StaticData.Slot staticSlot)
        {
            return new Dto.Entity.Slot { Number = staticSlot.Number };
        }
    }
}
