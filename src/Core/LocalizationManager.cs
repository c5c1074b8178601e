/*
 * Reads and selects the locale and looks up strings in the localization settings.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace ElleLia.Core.Settings
{
    /// <summary>The selected locale and the project's string tables (Settings/StringTables.json).</summary>
    public static class LocalizationManager
    {
        public static Locale Locale => LocalizationSettings.SelectedLocale;

        public static string GetLocalizedText(string p_table, string p_key) =>
            LocalizationSettings.StringDatabase.GetLocalizedString(p_table, p_key);

        public static void SetLocale(string p_code)
        {
            // The code must match a locale's identifier code exactly.
            Locale locale = LocalizationSettings.AvailableLocales.FirstOrDefault(l => l.Identifier.Code == p_code);
            // An unknown code logs an error and leaves the selected locale as it was.
            if (locale == null)
            {
                Debug.LogError($"There is no locale {p_code}.");
                return;
            }
            LocalizationSettings.SelectedLocale = locale;
        }
    }
}
