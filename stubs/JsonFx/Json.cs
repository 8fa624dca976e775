// Stand-in for the JsonFx library (JsonFx.Json): reading and writing JSON, handed on to the
// framework's System.Text.Json, public fields included.
using System.Text.Json;

namespace JsonFx.Json
{
    public class JsonReader
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static T Deserialize<T>(string value) { return JsonSerializer.Deserialize<T>(value, Options); }

        internal static string Write(object value) { return JsonSerializer.Serialize(value, value.GetType(), Options); }
    }

    public class JsonWriter
    {
        public static string Serialize(object value) { return JsonReader.Write(value); }
    }
}
