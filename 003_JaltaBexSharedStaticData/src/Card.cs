using System;
using System.Xml.Serialization;
using JaltaBex.Shared.StaticData.Types;


namespace JaltaBex.Shared.StaticData
{
    /// <summary>
    /// Карточка в альбоме карточек
    /// </summary>
    // ReSharper disable once InconsistentNaming
    [Serializable]
    public class Card: BaseObject
    {

    }
}
