using System;
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// The augmented reality try: its reward, the character met and when the next free try comes.
    /// </summary>
    [Serializable]
    public class AgumentRealityResponse : ResponseData
    {
        public ObjectPack Reward;
        public string Character;
        public DateTime? TimeToFreeTry;
    }
}
