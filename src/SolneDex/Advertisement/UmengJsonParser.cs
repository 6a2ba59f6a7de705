using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace SolneDex.Advertisement
{
    /// <summary>
    /// Reads the online parameters that the server's config gave, stored as JSON:
    /// {"video_ctrl": {"vungle": "3", "unity_pos": "1,3"}, "native_ctrl": {...}, ...}.
    /// </summary>
    public static class UmengJsonParser
    {
        public const string PREFS_KEY = "umeng_online_config";

        /// <summary>
        /// The parameters under a main key as strings (numbers keep their JSON text); empty when the
        /// key, the stored config or its form is missing.
        /// </summary>
        public static Dictionary<string, string> getMainParamsByKey(string key)
        {
            var map = new Dictionary<string, string>();
            try
            {
                using (var doc = JsonDocument.Parse(PlayerPrefs.GetString(PREFS_KEY, "{}")))
                {
                    JsonElement main;
                    if (doc.RootElement.TryGetProperty(key, out main) && main.ValueKind == JsonValueKind.Object)
                    {
                        foreach (var p in main.EnumerateObject())
                        {
                            map[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("online config is unreadable: " + e.Message);
            }
            return map;
        }
    }
}
