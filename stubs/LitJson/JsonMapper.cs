// Stand-in for LitJson's JsonMapper (LitJson library): JSON text to JsonData and objects to JSON text, via System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        private static readonly JsonDocumentOptions ParseOptions =
            new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        // Empty text gives null, as LitJson's reader finds no value in it.
        public static JsonData ToObject(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            // Malformed text throws System.Text.Json's JsonException here, not LitJson's own
            // LitJson.JsonException, so code that catches only the latter misses it.
            using (var document = JsonDocument.Parse(json, ParseOptions)) return JsonData.FromElement(document.RootElement);
        }

        public static string ToJson(object obj)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = JsonData.NewWriter(stream)) WriteValue(writer, obj);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void WriteValue(Utf8JsonWriter writer, object obj)
        {
            if (obj == null) { writer.WriteNullValue(); return; }
            var data = obj as JsonData;
            if (data != null) { data.Write(writer); return; }
            var type = obj.GetType();
            if (type.IsEnum) obj = Convert.ChangeType(obj, Enum.GetUnderlyingType(type));
            switch (Type.GetTypeCode(obj.GetType()))
            {
                case TypeCode.String: writer.WriteStringValue((string)obj); return;
                case TypeCode.Char: writer.WriteStringValue(obj.ToString()); return;
                case TypeCode.Boolean: writer.WriteBooleanValue((bool)obj); return;
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64: writer.WriteNumberValue(Convert.ToInt64(obj)); return;
                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64: writer.WriteNumberValue(Convert.ToUInt64(obj)); return;
                case TypeCode.Single: writer.WriteNumberValue((float)obj); return;
                case TypeCode.Double: writer.WriteNumberValue((double)obj); return;
                case TypeCode.Decimal: writer.WriteNumberValue((decimal)obj); return;
            }
            var dictionary = obj as IDictionary;
            if (dictionary != null)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in dictionary)
                {
                    writer.WritePropertyName(entry.Key.ToString());
                    WriteValue(writer, entry.Value);
                }
                writer.WriteEndObject();
                return;
            }
            var sequence = obj as IEnumerable;
            if (sequence != null)
            {
                writer.WriteStartArray();
                foreach (var item in sequence) WriteValue(writer, item);
                writer.WriteEndArray();
                return;
            }
            writer.WriteStartObject();
            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                writer.WritePropertyName(field.Name);
                WriteValue(writer, field.GetValue(obj));
            }
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0) continue;
                writer.WritePropertyName(property.Name);
                WriteValue(writer, property.GetValue(obj));
            }
            writer.WriteEndObject();
        }
    }
}
