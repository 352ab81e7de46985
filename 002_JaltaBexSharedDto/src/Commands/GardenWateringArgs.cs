/*
 * Watering command arguments: a garden id and an integer Number.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class GardenWateringArgs : CommandArgs
    {
        public string GardenId;
        public int Number;
    }
}
