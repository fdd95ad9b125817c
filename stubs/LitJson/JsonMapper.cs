/*
 * Working replacement of LitJson (the fork the scripts use): JsonMapper turns objects into JSON and
 * back. Public instance fields and properties, lists, arrays, dictionaries (keys written as text),
 * enums as numbers and nested classes; [JsonIgnore] members are skipped in the directions its Usage
 * names; JSON members with no matching member are ignored. Parsing hands on to System.Text.Json.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public static string ToJson(object obj)
        {
            var buffer = new ArrayBufferWriter<byte>();
            using (var w = new Utf8JsonWriter(buffer, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(w, obj);
            return Encoding.UTF8.GetString(buffer.WrittenSpan);
        }

        /// <summary>Reads leniently: comments and trailing commas are allowed.</summary>
        public static T ToObject<T>(string json) => ToObject<T>(json, true);

        /// <summary>
        /// lenient false reads standard JSON only (comments or trailing commas are errors). Malformed
        /// text, or a shape that does not fit T, throws.
        /// </summary>
        public static T ToObject<T>(string json, bool lenient)
        {
            var options = lenient ? new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true } : default;
            using (var doc = JsonDocument.Parse(json, options))
                return (T)Read(doc.RootElement, typeof(T));
        }

        static void Write(Utf8JsonWriter w, object o)
        {
            switch (o)
            {
                case null: w.WriteNullValue(); break;
                case JsonData d: Write(w, d.Raw); break;
                case string s: w.WriteStringValue(s); break;
                case char c: w.WriteStringValue(c.ToString()); break;
                case bool b: w.WriteBooleanValue(b); break;
                case Enum e: w.WriteNumberValue(Convert.ToInt64(e, Invariant)); break;
                case float f: w.WriteNumberValue(f); break;
                case double x: w.WriteNumberValue(x); break;
                case decimal m: w.WriteNumberValue(m); break;
                case ulong u: w.WriteNumberValue(u); break;
                case int or long or short or byte or sbyte or ushort or uint:
                    w.WriteNumberValue(Convert.ToInt64(o, Invariant)); break;
                case IDictionary dict:
                    w.WriteStartObject();
                    foreach (DictionaryEntry e in dict)
                    {
                        w.WritePropertyName(Convert.ToString(e.Key, Invariant));
                        Write(w, e.Value);
                    }
                    w.WriteEndObject();
                    break;
                case IEnumerable items:
                    w.WriteStartArray();
                    foreach (var item in items) Write(w, item);
                    w.WriteEndArray();
                    break;
                default:
                    w.WriteStartObject();
                    foreach (var m in Members(o.GetType(), JsonIgnoreWhen.Serializing))
                    {
                        w.WritePropertyName(m.Name);
                        Write(w, m is FieldInfo f2 ? f2.GetValue(o) : ((PropertyInfo)m).GetValue(o));
                    }
                    w.WriteEndObject();
                    break;
            }
        }

        static object Read(JsonElement e, Type t)
        {
            if (t == typeof(JsonData) || t == typeof(object)) return JsonData.From(e);
            // A JSON null read into a non-nullable value type gives that type's default value in
            // this stub, while LitJson throws a JsonException for it.
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(string)) return e.GetString();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsPrimitive || t == typeof(decimal))
                return Convert.ChangeType(e.TryGetInt64(out long l) ? l : (object)e.GetDouble(), t, Invariant);
            if (t.IsArray)
            {
                var items = new List<object>();
                foreach (var x in e.EnumerateArray()) items.Add(Read(x, t.GetElementType()));
                var array = Array.CreateInstance(t.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }

            object o = Activator.CreateInstance(t);
            if (o is IDictionary dict)
            {
                var args = t.GetInterface("IDictionary`2")?.GetGenericArguments() ?? new[] { typeof(string), typeof(object) };
                foreach (var p in e.EnumerateObject()) dict[Key(p.Name, args[0])] = Read(p.Value, args[1]);
                return dict;
            }
            if (o is IList list)
            {
                var itemType = t.GetInterface("IList`1")?.GetGenericArguments()[0] ?? typeof(object);
                foreach (var x in e.EnumerateArray()) list.Add(Read(x, itemType));
                return list;
            }
            var members = new Dictionary<string, MemberInfo>();
            foreach (var m in Members(t, JsonIgnoreWhen.Deserializing)) members.TryAdd(m.Name, m);
            foreach (var p in e.EnumerateObject())
            {
                if (!members.TryGetValue(p.Name, out var m)) continue;
                if (m is FieldInfo f) f.SetValue(o, Read(p.Value, f.FieldType));
                else ((PropertyInfo)m).SetValue(o, Read(p.Value, ((PropertyInfo)m).PropertyType));
            }
            return o;
        }

        static object Key(string name, Type t) =>
            t == typeof(string) || t == typeof(object) ? name : t.IsEnum ? Enum.Parse(t, name) : Convert.ChangeType(name, t, Invariant);

        /// <summary>Public instance fields and properties usable in that direction, without [JsonIgnore] for it.</summary>
        static IEnumerable<MemberInfo> Members(Type t, JsonIgnoreWhen direction)
        {
            foreach (var m in t.GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                if (m is FieldInfo f)
                {
                    if (direction == JsonIgnoreWhen.Deserializing && f.IsInitOnly) continue;
                }
                else if (m is PropertyInfo p)
                {
                    if (p.GetIndexParameters().Length > 0) continue;
                    if ((direction == JsonIgnoreWhen.Serializing ? p.GetGetMethod() : p.GetSetMethod()) == null) continue;
                }
                else continue;
                var ignore = m.GetCustomAttribute<JsonIgnore>(true);
                if (ignore != null && (ignore.Usage & direction) != 0) continue;
                yield return m;
            }
        }
    }
}
