// Stand-in for UnityEngine.JsonUtility: Unity's serializer rules (public and [SerializeField] fields of primitives,
// strings, enums, Unity structs, [Serializable] classes, arrays and lists) over System.Text.Json; no engine state.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
#pragma warning disable SYSLIB0050 // Unity keys on [Serializable] and [NonSerialized]

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var t = obj.GetType();
            if (t.IsPrimitive || t.IsEnum || obj is string || t.IsArray || obj is IList) return "{}";
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{type.Name}.'");
            var obj = Create(type);
            ReadObject(obj, Parse(json), 0);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            ReadObject(objectToOverwrite, Parse(json), 0);
        }

        static JsonObject Parse(string json)
        {
            try
            {
                return JsonNode.Parse(json, documentOptions: new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }) as JsonObject
                    ?? throw new ArgumentException("JSON must represent an object type.");
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        static object Create(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // The fields Unity serializes, base class first (a plug-in's base class too); Unity's own types give all their
        // instance fields.
        static FieldInfo[] Fields(Type type) => fieldCache.GetOrAdd(type, t =>
        {
            var chain = new List<Type>();
            for (var b = t; b != null && b != typeof(object) && b != typeof(ValueType) && (b.Assembly != engine || b == t || b.Namespace?.StartsWith("UnityEngine") != true); b = b.BaseType) chain.Insert(0, b);
            var list = new List<FieldInfo>();
            foreach (var c in chain)
                foreach (var f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral || !Serializable(f.FieldType, true)) continue;
                    if (c.Assembly == engine ? typeof(Object).IsAssignableFrom(c) : !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    // Compiler-made backing fields of auto-properties are skipped, so [field:
                    // SerializeField] has no effect here; Unity serializes those fields under
                    // names of the form <Name>k__BackingField.
                    if (f.Name.Contains('<')) continue;
                    list.Add(f);
                }
            return list.ToArray();
        });

        static bool Serializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && Serializable(t.GetGenericArguments()[0], false);
            if (t.IsAbstract || t.IsInterface || t.IsPointer || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericTypeDefinition) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0 || t.Assembly == engine && t.IsValueType;
        }

        static string Name(FieldInfo f) => f.DeclaringType == typeof(Rect) ? f.Name switch
        {
            "m_XMin" => "x", "m_YMin" => "y", "m_Width" => "width", "m_Height" => "height", _ => f.Name
        } : f.Name;

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            w.WriteStartObject();
            if (depth <= MaxDepth)
                foreach (var f in Fields(obj.GetType()))
                {
                    w.WritePropertyName(Name(f));
                    WriteValue(w, f.FieldType, f.GetValue(obj), depth);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, Type t, object v, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float) || t == typeof(double))
            {
                double d = Convert.ToDouble(v);
                if (!double.IsFinite(d)) w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
                else if (t == typeof(float)) w.WriteNumberValue((float)v);
                else w.WriteNumberValue(d);
            }
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t.IsEnum || t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v is IList list) foreach (var e in list) WriteValue(w, et, e, depth + 1);
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? Create(t), depth + 1);
        }

        static void ReadObject(object obj, JsonObject json, int depth)
        {
            if (depth <= MaxDepth)
                foreach (var f in Fields(obj.GetType()))
                    if (json.TryGetPropertyValue(Name(f), out var node) && node != null)
                    {
                        try { f.SetValue(obj, ReadValue(f.FieldType, node, f.GetValue(obj), depth)); }
                        catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidOperationException) { }
                    }
            (obj as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static object ReadValue(Type t, JsonNode node, object existing, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t)) return existing;
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (node is not JsonArray arr) return existing;
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = arr.Select(n => n == null ? Default(et) : ReadValue(et, n, null, depth + 1)).ToList();
                if (t.IsArray)
                {
                    var a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var l = (IList)Activator.CreateInstance(t);
                foreach (var i in items) l.Add(i);
                return l;
            }
            if (node is JsonObject o)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return existing;
                var target = existing ?? Create(t);
                ReadObject(target, o, depth + 1);
                return target;
            }
            if (node is not JsonValue jv) return existing;
            var el = jv.GetValue<JsonElement>();
            string raw = el.ValueKind == JsonValueKind.String ? el.GetString() : el.GetRawText();
            if (t == typeof(string)) return raw;
            if (t == typeof(bool)) return el.ValueKind == JsonValueKind.True || el.ValueKind == JsonValueKind.Number && raw != "0" || raw == "true";
            if (el.ValueKind == JsonValueKind.True || el.ValueKind == JsonValueKind.False) raw = el.ValueKind == JsonValueKind.True ? "1" : "0";
            var inv = CultureInfo.InvariantCulture;
            if (t == typeof(float)) return float.Parse(raw, NumberStyles.Float, inv);
            if (t == typeof(double)) return double.Parse(raw, NumberStyles.Float, inv);
            if (t.IsEnum) return Enum.ToObject(t, long.TryParse(raw, NumberStyles.Integer, inv, out var ev) ? ev : Convert.ToInt64(Enum.Parse(t, raw, true)));
            if (t == typeof(char) && el.ValueKind == JsonValueKind.String) return raw.Length > 0 ? raw[0] : '\0';
            if (t == typeof(ulong)) return ulong.Parse(raw, NumberStyles.Float, inv);
            if (t.IsPrimitive)
                return Convert.ChangeType(long.TryParse(raw, NumberStyles.Integer, inv, out var lv) ? lv : (long)double.Parse(raw, NumberStyles.Float, inv), t, inv);
            return existing;
        }

        static object Default(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;
    }
}
