/*
 * Asset holding keyed English and Dutch strings. Get returns the first entry whose key matches,
 * Dutch for any non-English language, and the key itself when nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LocalizationData", menuName = "Localization/Data")]
public class LocalizationData : ScriptableObject
{
    public enum Language
    {
        English,
        Dutch
    }

    [System.Serializable]
    public struct Entry
    {
        public string key;
        public string englishText;
        public string dutchText;
    }

    public List<Entry> entries = new();

    public string Get(string key, Language lang)
    {
        foreach (var entry in entries)
            if (entry.key == key)
                return lang == Language.English ? entry.englishText : entry.dutchText;

        return key;
    }
}
