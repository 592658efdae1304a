// Stand-in for UnityEngine's JsonUtility (Unity engine): fills an object's serialized fields from JSON.
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        // As Unity: keys that name no field are skipped, fields that the JSON doesn't name keep their value.
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                var type = objectToOverwrite.GetType();
                foreach (JsonProperty property in doc.RootElement.EnumerateObject())
                {
                    FieldInfo field = type.GetField(property.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                    if (field != null) field.SetValue(objectToOverwrite, property.Value.Deserialize(field.FieldType, Options));
                }
            }
        }
    }
}
