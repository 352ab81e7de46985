using System;

namespace JaltaBex.Shared.StaticData.Hills
{
    /// <summary>
    /// One visual stage of a hill.
    /// </summary>
    [Serializable]
    public class VisualStage
    {
    }
}
