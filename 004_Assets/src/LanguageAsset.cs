/*
 * Stores key/value string pairs as a serialized list in an asset created from the Language menu.
 * Nothing prevents duplicate keys.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Language/LanguageAsset")]
public class LanguageAsset : ScriptableObject
{
    public List<LanguageData> Data = new List<LanguageData>();

    [System.Serializable]
    public struct LanguageData
    {
        public string key;
        public string value;
    }
}
