/*
 * Command arguments carrying an album id; the collection reward arguments extend this type.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class AlbumTakeRewardArgs : CommandArgs
    {
        public string AlbumId;
    }
}
