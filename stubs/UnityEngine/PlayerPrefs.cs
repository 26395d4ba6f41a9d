// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in PlayerPrefs.json under the persistent data path.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Strings by key. Every change is written to the file at once, so a later launch
    /// (or a UnityHost.Reset) reads it back.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FILE_NAME = "PlayerPrefs.json";

        // Null until first use, and again after Reset.
        private static Dictionary<string, string> _values;
        private static string _loadedFrom;

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (UnityHost.Sync)
            {
                string value;
                return Values().TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            lock (UnityHost.Sync)
            {
                Values()[key] = value ?? "";
                // Unlike Unity, which keeps changes in memory and writes them to disk on Save or
                // when the application quits, this stub rewrites the whole file on every SetString
                // and on every DeleteKey that removes a key.
                Write();
            }
        }

        public static bool HasKey(string key)
        {
            lock (UnityHost.Sync)
            {
                return Values().ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (UnityHost.Sync)
            {
                if (Values().Remove(key))
                {
                    Write();
                }
            }
        }

        public static void Save()
        {
            lock (UnityHost.Sync)
            {
                Values();
                Write();
            }
        }

        internal static void DropCache()
        {
            _values = null;
            _loadedFrom = null;
        }

        private static string FilePath
        {
            get { return Path.Combine(UnityHost.PersistentDataPath, FILE_NAME); }
        }

        // The cached values, read from the file on first use (or when the data path has changed).
        private static Dictionary<string, string> Values()
        {
            string path = FilePath;
            if (_values != null && _loadedFrom == path)
            {
                return _values;
            }

            _values = new Dictionary<string, string>();
            _loadedFrom = path;
            if (File.Exists(path))
            {
                try
                {
                    foreach (KeyValuePair<string, JToken> pair in JObject.Parse(File.ReadAllText(path)))
                    {
                        if (pair.Value.Type == JTokenType.String)
                        {
                            _values[pair.Key] = pair.Value.Value<string>();
                        }
                    }
                }
                catch (Exception e) when (e is JsonException || e is IOException)
                {
                    Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message);
                }
            }
            return _values;
        }

        private static void Write()
        {
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var json = new JObject();
            foreach (KeyValuePair<string, string> pair in _values)
            {
                json[pair.Key] = pair.Value;
            }
            string temporary = path + ".tmp";
            File.WriteAllText(temporary, json.ToString(Formatting.Indented));
            File.Move(temporary, path, true);
        }
    }
}
