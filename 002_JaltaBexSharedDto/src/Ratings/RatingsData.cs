using System;

namespace JaltaBex.Shared.Dto.Ratings
{
    /// <summary>
    /// Ratings data handed between a ratings source and its listeners.
    /// </summary>
    [Serializable]
    public class RatingsData
    {
    }
}
