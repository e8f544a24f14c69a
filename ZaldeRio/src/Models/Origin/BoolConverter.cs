/*
 * Reads a JSON boolean, treating a JSON null as false, and writes booleans back unchanged.
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models.Origin
{
    internal class BoolConverter : JsonConverter<bool>
    {
        public override bool ReadJson(JsonReader reader, System.Type objectType, bool existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A token whose value is not a bool, such as a string or number, makes this cast throw
            // InvalidCastException.
            return reader.Value != null && (bool)reader.Value;
        }

        public override void WriteJson(JsonWriter writer, bool value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }
    }
}
