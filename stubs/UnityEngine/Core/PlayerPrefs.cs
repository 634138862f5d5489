// Stands in for the Unity engine: PlayerPrefs, kept in the file PlayerPrefs.txt under persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        // Each value is stored with its kind first: "i:", "f:" or "s:".
        private static Dictionary<string, string> values;

        private static string FilePath
        {
            get { return Path.Combine(EngineHost.persistentDataPath, "PlayerPrefs.txt"); }
        }

        internal static void Reload()
        {
            values = null;
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        private static string Get(string _key, string _kind)
        {
            string v;
            return Values.TryGetValue(_key, out v) && v.StartsWith(_kind) ? v.Substring(2) : null;
        }

        private static void Set(string _key, string _value)
        {
            Values[_key] = _value;
            // The file is written on every change; Unity keeps changes in memory until Save is
            // called or the application quits.
            Save();
        }

        public static int GetInt(string _key, int _defaultValue)
        {
            string v = Get(_key, "i:");
            return v == null ? _defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static int GetInt(string _key)
        {
            return GetInt(_key, 0);
        }

        public static float GetFloat(string _key, float _defaultValue)
        {
            string v = Get(_key, "f:");
            return v == null ? _defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string _key, string _defaultValue)
        {
            return Get(_key, "s:") ?? _defaultValue;
        }

        public static string GetString(string _key)
        {
            return GetString(_key, string.Empty);
        }

        public static void SetInt(string _key, int _value)
        {
            Set(_key, "i:" + _value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string _key, float _value)
        {
            Set(_key, "f:" + _value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void SetString(string _key, string _value)
        {
            Set(_key, "s:" + _value);
        }

        public static bool HasKey(string _key)
        {
            return Values.ContainsKey(_key);
        }

        public static void DeleteKey(string _key)
        {
            Values.Remove(_key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(EngineHost.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}
