/*
 * Converts JSON values to T and writes values back unchanged. When the token's value is null, a
 * fixed default chosen at construction is returned instead.
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models.Origin
{
    internal class DefaultConverter<T> : JsonConverter<T>
    {
        private readonly T _defaultValue;

        /// <summary>
        /// A default that is already a T, or null, is used as is, and null becomes default(T). Any
        /// other value is converted once here: with T int, the string "5" becomes 5.
        /// </summary>
        public DefaultConverter(object defaultValue = null)
        {
            if (defaultValue == null || defaultValue is T)
            {
                _defaultValue = (T)(defaultValue ?? default(T));
            }
            else
            {
                _defaultValue = (T)System.Convert.ChangeType(defaultValue, typeof(T));
            }
        }

        public override T ReadJson(JsonReader reader, System.Type objectType, T existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.Value == null)
            {
                return _defaultValue;
            }

            // Other values go through Convert.ChangeType, so a JSON integer, which the reader
            // holds as a long, is narrowed to an int T; a value out of range throws
            // OverflowException.
            return (T)System.Convert.ChangeType(reader.Value, typeof(T));
        }

        public override void WriteJson(JsonWriter writer, T value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }
    }
}
