/*
 * Lazily created singleton holding the active language's key-to-text table, loaded from a
 * Resources asset named after the lowercase language code. The first access loads English.
 * UpdateLanguage swaps the table only when the asset exists. GetText marks missing keys instead of
 * failing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BackOfficeSDK
{
    class LocalizationManager
    {
        private static LocalizationManager _instance;

        private Dictionary<string, string> _textTable = new Dictionary<string, string>();

        private const string FALLBACK_LANGUAGE = "en";

        public static LocalizationManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LocalizationManager();
                    // English is loaded on creation so lookups work before any language is chosen;
                    // if that asset is missing, the table stays empty.
                    _instance.UpdateLanguage(FALLBACK_LANGUAGE);
                }
                return _instance;
            }
        }

        // Method returns success flag.
        public bool UpdateLanguage(string languageCode)
        {
            // Lower-casing turns "EN" into the path Localization/localization_asset_en. When no
            // asset exists, the current table is kept and false is returned.
            LocalizationAsset asset = GetLocalizationAsset(languageCode.ToLower());
            if (asset != null)
            {
                // ToDictionary throws on a duplicate key, so each key must appear only once in the
                // asset.
                _textTable = asset.entries.ToDictionary(e => e.key, e => e.value);
                return true;
            }
            return false;
        }

        public bool HasKey(string key)
        {
            return _textTable.ContainsKey(key);
        }

        public string GetText(string key)
        {
            string text;
            if (_textTable.TryGetValue(key, out text))
            {
                return text;
            }

            // A missing key renders wrapped in hashes, so "title" becomes "#title#" and the
            // untranslated text stays visible.
            return String.Format("#{0}#", key);
        }

        private LocalizationAsset GetLocalizationAsset(string languageCode)
        {
            string assetPath = String.Format("Localization/localization_asset_{0}", languageCode);
            return Resources.Load<LocalizationAsset>(assetPath);
        }
    }
}
