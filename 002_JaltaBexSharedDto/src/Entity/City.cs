using System;

namespace JaltaBex.Shared.Dto.Entity
{
    /// <summary>
    /// A city that players can belong to, with its province.
    /// </summary>
    [Serializable]
    public class City
    {
        public string Id;
        public string Name;
        public string Province;
    }
}
