using Newtonsoft.Json;
using UnityEngine;

namespace Mercury.Util.Storage
{
    /// <summary>
    /// Values kept in PlayerPrefs as JSON with type names, so interface-typed members come back.
    /// </summary>
    public static class Storage
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        public static void Serialize<T>(string name, T value)
        {
            PlayerPrefs.SetString(name, JsonConvert.SerializeObject(value, settings));
            PlayerPrefs.Save();
        }

        public static T Deserialize<T>(string name, T defaultValue)
        {
            return PlayerPrefs.HasKey(name) ? JsonConvert.DeserializeObject<T>(PlayerPrefs.GetString(name), settings) : defaultValue;
        }
    }
}
