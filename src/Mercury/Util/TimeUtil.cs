using System;
using UnityEngine;

namespace Mercury.Util
{
    public static class TimeUtil
    {
        /// <summary>
        /// True when key was not recorded today; record = true records it. Kept in PlayerPrefs.
        /// </summary>
        public static bool IsUniqueToday(string key, bool record)
        {
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            bool unique = PlayerPrefs.GetString("today_" + key) != today;
            if (record)
            {
                PlayerPrefs.SetString("today_" + key, today);
            }
            return unique;
        }
    }
}
