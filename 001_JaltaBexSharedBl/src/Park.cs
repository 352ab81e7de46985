using System.Collections.Generic;
using System.Linq;
using JaltaBex.Shared.StaticData;

namespace JaltaBex.Shared.Bl
{
    /// <summary>
    /// A park is available once the park before it has completed every alley.
    /// </summary>
    public class Park
    {
        private readonly Dto.Entity.Park _data;
        private readonly Park _previusPark;

        /// <summary>
        /// Follows the static alley list: alleys missing from the saved park are created and added
        /// to it.
        /// </summary>
        public Park(StaticData.Park staticData, Dto.Entity.Park data, Park previus, IStaticStorage staticStorage, ICommandRegistrator commandRegistrator, ITimeReader timeReader, Zoo zoo)
        {
            _data = data;
            _previusPark = previus;

            Alley prev = null;
            var alleys = new List<Alley>();
            foreach (var staticAlley in staticData.Alleys)
            {
                var alleyData = _data.Alleys.FirstOrDefault(x => x.Id == staticAlley.Id);
                if (alleyData == null)
                {
                    alleyData = new Dto.Entity.Alley { Id = staticAlley.Id };
                    _data.Alleys.Add(alleyData);
                }
                prev = new Alley(staticAlley, alleyData, prev, this, staticStorage, commandRegistrator, timeReader, zoo);
                alleys.Add(prev);
            }
            Alleys = alleys.AsReadOnly();
        }

        public string Id => _data.Id;

        public IList<Alley> Alleys { get; }

        public bool IsCompleted => Alleys.All(x => x.IsCompleted);

        public bool IsAvailable => _previusPark == null || _previusPark.IsCompleted;

        /// <summary>
        /// The last available alley, or null if none is available.
        /// </summary>
        public Alley CurrentAlley => Alleys.LastOrDefault(x => x.IsAvailable);
    }
}
