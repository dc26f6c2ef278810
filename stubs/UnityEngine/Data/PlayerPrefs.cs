// Stand-in for UnityEngine.PlayerPrefs (kept in PlayerPrefs.json in Application.persistentDataPath, written on each
// change), TextAsset (text or bytes the host supplies) and SystemInfo (plain values of this machine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json.Nodes;

namespace UnityEngine
{

    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values;
        static string loadedFrom;

#pragma warning disable CA2255
        [System.Runtime.CompilerServices.ModuleInitializer]
#pragma warning restore CA2255
        internal static void Init() => Engine.ResetSystems += () => { lock (gate) { values = null; loadedFrom = null; } };

        // Loads the file when first used or when persistentDataPath now points elsewhere.
        static Dictionary<string, object> Values()
        {
            var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (values != null && loadedFrom == path) return values;
            values = new Dictionary<string, object>();
            loadedFrom = path;
            if (File.Exists(path))
            {
                try
                {
                    if (JsonNode.Parse(File.ReadAllText(path)) is JsonObject root)
                        foreach (var kv in root)
                            if (kv.Value is JsonObject o && o.TryGetPropertyValue("value", out var v) && v != null)
                                values[kv.Key] = (string)o["type"] switch { "int" => v.GetValue<int>(), "float" => v.GetValue<float>(), _ => (object)v.GetValue<string>() };
                }
                catch (Exception e) when (e is System.Text.Json.JsonException || e is InvalidOperationException || e is FormatException) { }
            }
            return values;
        }

        public static void Save()
        {
            lock (gate)
            {
                var root = new JsonObject();
                foreach (var kv in Values())
                    root[kv.Key] = new JsonObject
                    {
                        ["type"] = kv.Value is int ? "int" : kv.Value is float ? "float" : "string",
                        ["value"] = kv.Value switch { int i => JsonValue.Create(i), float f => JsonValue.Create(f), _ => JsonValue.Create((string)kv.Value) },
                    };
                File.WriteAllText(loadedFrom, root.ToJsonString());
            }
        }

        static void Set(string key, object value)
        {
            lock (gate) Values()[key] = value;
            // Each change rewrites the whole file at once, unlike Unity, which keeps changes in
            // memory until Save or application quit.
            Save();
        }
        static T Get<T>(string key, T defaultValue)
        {
            lock (gate) return key != null && Values().TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static bool HasKey(string key) { lock (gate) return key != null && Values().ContainsKey(key); }
        public static void DeleteKey(string key) { if (key == null) return; lock (gate) Values().Remove(key); Save(); }
        public static void DeleteAll() { lock (gate) Values().Clear(); Save(); }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        public TextAsset(ReadOnlySpan<byte> bytes) { data = bytes.ToArray(); }
        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => (byte[])data.Clone();
        public long dataSize => data.Length;
        public override string ToString() => text;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Built from the runtime's OS description, so the text does not follow the per-platform
        /// format Unity gives. Only the trailing " 64bit" matches.
        /// </summary>
        public static string operatingSystem => RuntimeInformation.OSDescription + (Environment.Is64BitOperatingSystem ? " 64bit" : "");
    }
}
