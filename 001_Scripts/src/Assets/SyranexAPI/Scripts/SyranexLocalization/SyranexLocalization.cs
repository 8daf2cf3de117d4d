using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Assets.SyranexAPI.Scripts.SyranexLocalization
{
    public delegate void Localize();

    /// <summary>
    /// A process-wide key-to-text table that is filled from the server's JSON reply.
    /// </summary>
    public static class SyranexLocalization
    {
        private static readonly Dictionary<string, string> dictionary =
            new Dictionary<string, string>();

        public static List<string> Keys
        {
            get
            {
                return new List<string>(dictionary.Keys);
            }
        }

        public static event Localize LocalizationChanged;

        /// <summary>
        /// Only a reply whose "status" is "success" is loaded. Listeners are notified either way.
        /// A later language replaces the texts of the keys it holds.
        /// </summary>
        public static void SetLanguage(string localizationJson)
        {
            JsonData data = JsonMapper.ToObject(localizationJson);
            if (data["status"].ToString() == "success")
            {
                foreach (var item in data["data"].Keys)
                {
                    // Turns the two-character sequence backslash-n into a real line break.
                    dictionary[item] = data["data"][item].ToString().Replace("\\n", "\n");
                }
            }

            // Run listeners (localization scripts)
            if (Application.isPlaying && LocalizationChanged != null)
                LocalizationChanged();
        }

        /// <summary>
        /// Look up a localized value.
        /// </summary>
        public static string Get(string key)
        {
            string val;

            // Look up the appropriate key
            if (dictionary.TryGetValue(key, out val)) return val;
            // If this point is reached, the key hasn't been found.
            Debug.LogWarning("Localization key not found: '" + key + "'");
            // Falls back to the key itself, so the UI shows the key instead of an empty label.
            return key;
        }

        /// <summary>
        /// Get all value for this key.
        /// </summary>
        public static string GetAll(string key)
        {
            string val;

            // Look up the appropriate key
            if (dictionary.TryGetValue(key, out val)) return val;
            // If this point is reached, the key hasn't been found.
            return null;
        }

        /// <summary>
        /// Check to see if a particular key is present.
        /// </summary>
        public static bool Exists(string key)
        {
            return dictionary.ContainsKey(key);
        }
    }
}
