/*
 * Holds one language's strings as a key-to-text dictionary; the constructor creates it empty, so a
 * new instance starts with a non-null map.
 */
using System;
using System.Collections.Generic;

namespace JaltaBex.Shared.StaticData
{
    [Serializable]
    public class Locale
    {
        public JaltaBexLanguages Language;

        /// <summary>
        /// { LocaleKey, LocalizedString}
        /// </summary>
        public Dictionary<string, string> Strings;

        public Locale()
        {
            Strings = new Dictionary<string, string>();
        }
    }
}
