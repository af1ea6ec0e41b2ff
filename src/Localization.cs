using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's strings, read from Resources/localization; a missing key reads as itself.
/// </summary>
public static class Localization
{
    static Dictionary<string, string> strings;

    public static string Get(string key)
    {
        if (strings == null)
        {
            strings = JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>("localization").text);
        }
        string value;
        return strings.TryGetValue(key, out value) ? value : key;
    }
}
