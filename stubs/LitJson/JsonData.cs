/*
 * Working replacement of LitJson (the fork the scripts use): JsonData, a parsed JSON value. Objects
 * keep their members in file order; a JSON null is held as a null reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text.Json;

namespace LitJson
{
    public class JsonData : IDictionary, IEnumerable<JsonData>
    {
        object value;               // string, int, long, double or bool
        List<JsonData> list;        // set for arrays
        OrderedDictionary map;      // set for objects (string -> JsonData)

        JsonData() { }

        internal static JsonData From(JsonElement e)
        {
            var d = new JsonData();
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    d.map = new OrderedDictionary();
                    foreach (var p in e.EnumerateObject()) d.map[p.Name] = From(p.Value);
                    break;
                case JsonValueKind.Array:
                    d.list = new List<JsonData>();
                    foreach (var x in e.EnumerateArray()) d.list.Add(From(x));
                    break;
                case JsonValueKind.String: d.value = e.GetString(); break;
                case JsonValueKind.Number:
                    d.value = e.TryGetInt32(out int i) ? i : e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                    break;
                case JsonValueKind.True: d.value = true; break;
                case JsonValueKind.False: d.value = false; break;
                default: return null;
            }
            return d;
        }

        /// <summary>What JsonMapper writes for this value: the list, the member map or the scalar.</summary>
        internal object Raw => (object)list ?? (object)map ?? value;

        OrderedDictionary Map => map ?? throw new InvalidOperationException("JsonData is not an object");

        public int Count => list?.Count ?? Map.Count;

        public JsonData this[string key] =>
            Map.Contains(key) ? (JsonData)map[key] : throw new KeyNotFoundException("JsonData has no member " + key);

        /// <summary>An array's element, or an object's member by position.</summary>
        public JsonData this[int index] => list != null ? list[index] : (JsonData)Map[index];

        public IEnumerator<JsonData> GetEnumerator()
        {
            if (list != null) return list.GetEnumerator();
            var values = new List<JsonData>();
            foreach (JsonData v in Map.Values) values.Add(v);
            return values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public static explicit operator string(JsonData d) =>
            d == null ? null : d.value as string ?? throw Cast(d, "string");

        public static explicit operator bool(JsonData d) => d?.value is bool b ? b : throw Cast(d, "bool");

        public static explicit operator int(JsonData d) => d?.value switch
        {
            int i => i,
            long l => checked((int)l),
            _ => throw Cast(d, "int")
        };

        public static explicit operator double(JsonData d) => d?.value switch
        {
            int i => i,
            long l => l,
            double x => x,
            _ => throw Cast(d, "double")
        };

        public static explicit operator float(JsonData d) => (float)(double)d;

        static InvalidCastException Cast(JsonData d, string type) =>
            new InvalidCastException("JsonData " + (d == null ? "null" : JsonMapper.ToJson(d)) + " is not a " + type);

        /// <summary>A string as it is, other scalars in invariant text, arrays and objects as JSON.</summary>
        public override string ToString() =>
            value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : JsonMapper.ToJson(this);

        // IDictionary, for objects: ((IDictionary)data).Contains(key) and friends.
        bool IDictionary.Contains(object key) => Map.Contains(key);
        object IDictionary.this[object key] { get => Map[key]; set => Map[key] = (JsonData)value; }
        ICollection IDictionary.Keys => Map.Keys;
        ICollection IDictionary.Values => Map.Values;
        bool IDictionary.IsFixedSize => false;
        bool IDictionary.IsReadOnly => false;
        void IDictionary.Add(object key, object value) => Map.Add(key, (JsonData)value);
        void IDictionary.Remove(object key) => Map.Remove(key);
        void IDictionary.Clear() => Map.Clear();
        IDictionaryEnumerator IDictionary.GetEnumerator() => Map.GetEnumerator();
        void ICollection.CopyTo(Array array, int index) => Map.CopyTo(array, index);
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => this;
    }
}
