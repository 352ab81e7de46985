using System;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// The augmented reality reward discarded.
    /// </summary>
    [Serializable]
    public class AgumentRealityDiscardResponse : ResponseData
    {
    }
}
