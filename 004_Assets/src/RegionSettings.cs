/*
 * Reports whether a logo is enabled for a country code; only "RU" maps to true, and codes missing
 * from the table give false through TryGetValue's default.
 */
using System.Collections.Generic;
using UnityEngine;

public class RegionSettings
{
    private static readonly Dictionary<string, bool> CountryListEnabled = new Dictionary<string, bool>
    {
        {"RU", true},
        {"GB", false},
        {"US", false},
        {"AU", false},
        {"CA", false},
        {"NZ", false},
        {"IL", false},
        {"OTHER", false}
    };

    public static bool GetLogoEnabled(string countryCode)
    {
        bool isEnabled;
        CountryListEnabled.TryGetValue(countryCode, out isEnabled);
        return isEnabled;
    }
}
