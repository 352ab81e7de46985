/*
 * Command arguments that add a collection id to the album identified by AlbumId.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class AlbumCollectionTakeRewardArgs : AlbumTakeRewardArgs
    {
        public string CollectionId;
    }
}
