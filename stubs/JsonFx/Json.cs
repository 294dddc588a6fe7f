// Stand-in for the JsonFx library (namespace JsonFx.Json), not JsonFx itself: only the reader and
// writer the game's Serializer calls, handing the work on to Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JsonFx.Json
{
    /// <summary>
    /// Reads JSON text into objects: public fields and properties, enums by name, unknown members ignored.
    /// </summary>
    public class JsonReader
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            Converters = { new StringEnumConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public T Read<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }
    }

    /// <summary>
    /// Writes objects as JSON text with the reader's settings.
    /// </summary>
    public class JsonWriter
    {
        public string Write(object value)
        {
            return JsonConvert.SerializeObject(value, JsonReader.Settings);
        }
    }
}
