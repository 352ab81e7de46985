using System;

namespace JaltaBex.Shared.StaticData.Attributes
{
    /// <summary>
    /// Marks a StaticData field whose objects StaticStorage finds by id.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StaticObjectAttribute : Attribute
    {
    }
}
