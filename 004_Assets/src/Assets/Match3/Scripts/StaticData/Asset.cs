/*
 * Holds a name and fetches its resource names from ResourceUtill only on first request, caching
 * them.
 */
using System.Collections.Generic;
using Assets.Match3.Scripts.Utilities;

namespace Assets.Match3.Scripts.StaticData
{
    public class Asset
    {
        private string _name;
        private List<string> _resourceNames;
        public Asset(string name) {
            _name = name;
        }

        /// <summary>
        /// Null results are not cached, so each read retries the lookup.
        /// </summary>
        public List<string> resourceNames => _resourceNames ?? (_resourceNames = ResourceUtill.getResourceNames(_name));

        public string name => _name;
    }
}
