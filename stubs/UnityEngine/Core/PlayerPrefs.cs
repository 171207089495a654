// Stand-in for UnityEngine.PlayerPrefs (Unity engine): typed key/value store in memory; Save() writes
// it as JSON to <persistentDataPath>/PlayerPrefs.json, which is read back at first use.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";
        /// <summary>
        /// Every public call takes this lock, so calls from any thread run one at a time, while
        /// Unity allows PlayerPrefs only on the main thread and throws elsewhere.
        /// </summary>
        static readonly object s_lock = new object();
        static Dictionary<string, object> s_values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values == null) s_values = ReadFile();
                return s_values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (s_lock) return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            lock (s_lock) return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (s_lock) return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }

        public static void SetFloat(string key, float value) { Set(key, value); }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        static void Set(string key, object value)
        {
            lock (s_lock) Values[key] = value;
        }

        public static bool HasKey(string key)
        {
            lock (s_lock) return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (s_lock) Values.Remove(key);
        }

        public static void DeleteAll()
        {
            lock (s_lock) Values.Clear();
        }

        public static void Save()
        {
            lock (s_lock)
            {
                var json = new JObject();
                foreach (var pair in Values)
                {
                    json[pair.Key] = pair.Value is float f ? new JValue((double)f) : new JValue(pair.Value);
                }
                File.WriteAllText(FilePath, json.ToString(Formatting.Indented));
            }
        }

        // Forget the memory; the next use reads the saved file again.
        internal static void ResetMemory()
        {
            lock (s_lock) s_values = null;
        }

        static Dictionary<string, object> ReadFile()
        {
            var values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return values;
            foreach (var prop in JObject.Parse(File.ReadAllText(FilePath)).Properties())
            {
                switch (prop.Value.Type)
                {
                    case JTokenType.Integer: values[prop.Name] = prop.Value.Value<int>(); break;
                    case JTokenType.Float: values[prop.Name] = prop.Value.Value<float>(); break;
                    default: values[prop.Name] = prop.Value.Value<string>(); break;
                }
            }
            return values;
        }
    }
}
