/*
 * Command arguments naming one character; the character feed arguments extend this type.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class CharacterArgs : CommandArgs
    {
        public string CharacterId;
    }
}
