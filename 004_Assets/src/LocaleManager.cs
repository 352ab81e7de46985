/*
 * Looks up game texts first in the strings set from the server's locale, then in defaults read
 * lazily from a LanguageAsset in Resources. A key found in neither, or a null key, comes back as
 * is.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaBex.Shared.StaticData;
using UnityEngine;

namespace JaltaBex.Client
{
    /// <summary>
    /// The texts of the game: the locale from the server, else the default texts that ship with
    /// the client; an unknown key reads as itself.
    /// </summary>
    public class LocaleManager
    {
        public static LocaleManager instance { get; } = new LocaleManager();

        private Dictionary<string, string> _defaults;
        private Dictionary<string, string> _strings = new Dictionary<string, string>();

        public JaltaBexLanguages language { get; private set; } = JaltaBexLanguages.English;

        private Dictionary<string, string> Defaults
        {
            get
            {
                if (_defaults == null)
                {
                    var asset = Resources.Load<LanguageAsset>("LanguageAsset");
                    // Without the asset the defaults are empty, so every key missing from the
                    // server strings returns itself; duplicate keys in the asset make ToDictionary
                    // throw.
                    _defaults = asset == null ? new Dictionary<string, string>() : asset.Data.ToDictionary(x => x.key, x => x.value);
                }
                return _defaults;
            }
        }

        public IEnumerable<string> DefaultLocaleKeys => Defaults.Keys;

        public void SetStaticData(Locale locale)
        {
            language = locale.Language;
            // A locale without strings leaves only the defaults in use.
            _strings = locale.Strings ?? new Dictionary<string, string>();
        }

        public static string InstanceGetString(string key)
        {
            if (key != null && (instance._strings.TryGetValue(key, out var text) || instance.Defaults.TryGetValue(key, out text)))
                return text;
            return key;
        }
    }
}
