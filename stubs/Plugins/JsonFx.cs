// Stand-in for the JsonFx.Json plug-in: JsonWriter.Serialize and JsonReader.Deserialize<T>, handed
// on to System.Text.Json (public fields included, enums as names, one line, Korean kept readable).
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonFx.Json
{
    static class JsonFxOptions
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            Converters = { new JsonStringEnumConverter() }
        };
    }

    public static class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), JsonFxOptions.Options);
        }
    }

    public static class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            return JsonSerializer.Deserialize<T>(value, JsonFxOptions.Options);
        }
    }
}
