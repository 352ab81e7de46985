using System;

namespace JaltaBex.Shared.StaticData
{
    /// <summary>
    /// A wallet resource such as gold, stars or seeds.
    /// </summary>
    [Serializable]
    public class Resource : BaseObject
    {
    }
}
