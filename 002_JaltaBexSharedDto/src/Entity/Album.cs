using System;
using System.Collections.Generic;

namespace JaltaBex.Shared.Dto.Entity
{
    /// <summary>
    /// Card album state with its collections.
    /// </summary>
    [Serializable]
    public class Album
    {
        public string Id;
        public List<CardCollection> CardsCollection;
        public bool IsRewardTaked;

        public Album()
        {
            CardsCollection = new List<CardCollection>();
        }
    }
}
