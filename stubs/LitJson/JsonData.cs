// Stand-in for LitJson's JsonData (LitJson library): one JSON value (object, array, string, int, long, double, bool).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace LitJson
{
    public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

    public class JsonData : IDictionary
    {
        private JsonType type;
        private string strValue;
        private int intValue;
        private long longValue;
        private double doubleValue;
        private bool boolValue;
        private List<JsonData> list;
        private List<string> keys;
        private Dictionary<string, JsonData> dict;

        // A value with no type yet: setting a key makes it an object, Add makes it an array.
        public JsonData() { }

        private JsonData(JsonType type) { SetType(type); }

        private void SetType(JsonType newType)
        {
            type = newType;
            if (type == JsonType.Array) list = new List<JsonData>();
            if (type == JsonType.Object) { keys = new List<string>(); dict = new Dictionary<string, JsonData>(); }
        }

        /// <summary>
        /// These constructors are private here, while LitJson's JsonData(bool), (int), (long),
        /// (double) and (string) are public; values come in through the implicit conversions below.
        /// </summary>
        private JsonData(bool value) { type = JsonType.Boolean; boolValue = value; }
        private JsonData(int value) { type = JsonType.Int; intValue = value; }
        private JsonData(long value) { type = JsonType.Long; longValue = value; }
        private JsonData(double value) { type = JsonType.Double; doubleValue = value; }
        private JsonData(string value) { type = JsonType.String; strValue = value; }

        public bool IsArray { get { return type == JsonType.Array; } }

        public int Count
        {
            get
            {
                if (type == JsonType.Array) return list.Count;
                if (type == JsonType.Object) return keys.Count;
                throw new InvalidOperationException("Instance of JsonData is not a collection");
            }
        }

        public ICollection<string> Keys
        {
            get { CheckObject(); return keys.AsReadOnly(); }
        }

        public JsonData this[string key]
        {
            get
            {
                CheckObject();
                JsonData value;
                if (!dict.TryGetValue(key, out value)) throw new KeyNotFoundException("The key '" + key + "' is not in the JsonData object");
                return value;
            }
            set
            {
                if (type == JsonType.None) SetType(JsonType.Object);
                CheckObject();
                if (!dict.ContainsKey(key)) keys.Add(key);
                dict[key] = value;
            }
        }

        public void SetJsonType(JsonType newType)
        {
            if (type != newType) SetType(newType);
        }

        public int Add(JsonData value)
        {
            if (type == JsonType.None) SetType(JsonType.Array);
            CheckArray();
            list.Add(value);
            return list.Count - 1;
        }

        // An object's entries can be reached by position too, in the order they were read.
        public JsonData this[int index]
        {
            get
            {
                if (type == JsonType.Object) return dict[keys[index]];
                CheckArray();
                return list[index];
            }
            set
            {
                if (type == JsonType.Object) { dict[keys[index]] = value; return; }
                CheckArray();
                list[index] = value;
            }
        }

        // True when this is an object holding the key (UISignForm asks jsonStr.Contains("z")).
        public bool Contains(string key)
        {
            return type == JsonType.Object && dict.ContainsKey(key);
        }

        // LitJson's JsonData is an IDictionary too (UISetForm asks ((IDictionary)jsonStr).Contains("err")): an object's entries.
        bool IDictionary.Contains(object key) { return Contains((string)key); }
        object IDictionary.this[object key] { get { return this[(string)key]; } set { this[(string)key] = (JsonData)value; } }
        ICollection IDictionary.Keys { get { CheckObject(); return keys.ToArray(); } }
        ICollection IDictionary.Values { get { CheckObject(); return keys.ConvertAll(k => dict[k]).ToArray(); } }
        void IDictionary.Add(object key, object value) { this[(string)key] = (JsonData)value; }
        void IDictionary.Clear() { CheckObject(); keys.Clear(); dict.Clear(); }
        void IDictionary.Remove(object key) { CheckObject(); keys.Remove((string)key); dict.Remove((string)key); }
        bool IDictionary.IsFixedSize { get { return false; } }
        bool IDictionary.IsReadOnly { get { return false; } }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)((IDictionary)this).Values).CopyTo(array, index); }
        /// <summary>
        /// Entries pass through a Hashtable, so enumeration follows hash order, not the read order
        /// that LitJson's own enumerator keeps.
        /// </summary>
        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            CheckObject();
            var entries = new Hashtable();
            foreach (var k in keys) entries[k] = dict[k];
            return entries.GetEnumerator();
        }
        /// <summary>
        /// Goes through the IDictionary enumerator, so enumerating an array throws
        /// InvalidOperationException and an object yields DictionaryEntry values. LitJson
        /// enumerates an array's items and yields KeyValuePair&lt;string, JsonData&gt; for an
        /// object.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() { return ((IDictionary)this).GetEnumerator(); }

        private void CheckObject()
        {
            if (type != JsonType.Object) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
        }

        private void CheckArray()
        {
            if (type != JsonType.Array) throw new InvalidOperationException("Instance of JsonData is not a list");
        }

        public static implicit operator JsonData(int value) { return new JsonData(value); }
        public static implicit operator JsonData(long value) { return new JsonData(value); }
        public static implicit operator JsonData(double value) { return new JsonData(value); }
        public static implicit operator JsonData(bool value) { return new JsonData(value); }
        public static implicit operator JsonData(string value) { return new JsonData(value); }

        public static explicit operator int(JsonData data)
        {
            if (data.type != JsonType.Int) throw new InvalidCastException("Instance of JsonData doesn't hold an int (it holds " + data.type + ")");
            return data.intValue;
        }

        public static explicit operator string(JsonData data)
        {
            if (data.type != JsonType.String) throw new InvalidCastException("Instance of JsonData doesn't hold a string (it holds " + data.type + ")");
            return data.strValue;
        }

        // Scalars give their plain text (so int.Parse/long.Parse of it works); collections give their JSON text.
        public override string ToString()
        {
            switch (type)
            {
                case JsonType.String: return strValue;
                case JsonType.Int: return intValue.ToString(CultureInfo.InvariantCulture);
                case JsonType.Long: return longValue.ToString(CultureInfo.InvariantCulture);
                case JsonType.Double: return doubleValue.ToString("R", CultureInfo.InvariantCulture);
                case JsonType.Boolean: return boolValue ? "True" : "False";
                // Arrays, objects and untyped values give JSON text here, while LitJson's ToString
                // gives fixed labels for them, such as "JsonData array".
                default: return ToJson();
            }
        }

        public string ToJson()
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = NewWriter(stream)) Write(writer);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        internal static Utf8JsonWriter NewWriter(Stream stream)
        {
            return new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        internal void Write(Utf8JsonWriter writer)
        {
            switch (type)
            {
                case JsonType.String: writer.WriteStringValue(strValue); break;
                case JsonType.Int: writer.WriteNumberValue(intValue); break;
                case JsonType.Long: writer.WriteNumberValue(longValue); break;
                // A whole double such as 3.0 is written as 3, where LitJson writes 3.0, so reading
                // the text back gives an Int.
                case JsonType.Double: writer.WriteNumberValue(doubleValue); break;
                case JsonType.Boolean: writer.WriteBooleanValue(boolValue); break;
                case JsonType.Array:
                    writer.WriteStartArray();
                    foreach (var item in list) WriteItem(writer, item);
                    writer.WriteEndArray();
                    break;
                case JsonType.Object:
                    writer.WriteStartObject();
                    foreach (var key in keys)
                    {
                        writer.WritePropertyName(key);
                        WriteItem(writer, dict[key]);
                    }
                    writer.WriteEndObject();
                    break;
            }
        }

        private static void WriteItem(Utf8JsonWriter writer, JsonData item)
        {
            if (item == null) writer.WriteNullValue();
            else item.Write(writer);
        }

        // Builds the value from a parsed element: JSON null is a null reference; integers that fit an int
        // are ints, then longs, else doubles.
        internal static JsonData FromElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JsonData(JsonType.Object);
                    foreach (var property in element.EnumerateObject())
                    {
                        if (!obj.dict.ContainsKey(property.Name)) obj.keys.Add(property.Name);
                        obj.dict[property.Name] = FromElement(property.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    var array = new JsonData(JsonType.Array);
                    foreach (var item in element.EnumerateArray()) array.list.Add(FromElement(item));
                    return array;
                case JsonValueKind.String: return new JsonData(element.GetString());
                case JsonValueKind.True: return new JsonData(true);
                case JsonValueKind.False: return new JsonData(false);
                case JsonValueKind.Number:
                    int i;
                    long l;
                    if (element.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0)
                    {
                        if (element.TryGetInt32(out i)) return new JsonData(i);
                        if (element.TryGetInt64(out l)) return new JsonData(l);
                    }
                    return new JsonData(element.GetDouble());
                default: return null;
            }
        }
    }
}
