// Stand-in for the anti-cheat kit's obscured preferences: reads through PlayerPrefs. Its
// obscuring is not rebuilt.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static bool GetBool(string key, bool defaultValue)
        {
            return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) != 0 : defaultValue;
        }
    }
}
