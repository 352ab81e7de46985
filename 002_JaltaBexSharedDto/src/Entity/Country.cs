using System;

namespace JaltaBex.Shared.Dto.Entity
{
    /// <summary>
    /// A country that players can belong to.
    /// </summary>
    [Serializable]
    public class Country
    {
        public string Id;
        public string Name;
    }
}
