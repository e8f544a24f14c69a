/*
 * Stores a value in a PropertyCollection only when the key and the value are usable. A stored
 * value overwrites any existing entry with the same key.
 */
using System.Data;

namespace PrinterService.PSUtil
{
    public static class PropertyCollectionExtensions
    {
        public static void AddIfValid(this PropertyCollection properties, string key, string value)
        {
            if (!string.IsNullOrWhiteSpace(value) && !string.IsNullOrWhiteSpace(key))
            {
                properties[key] = value;
            }
        }

        /// <summary>
        /// A null argument is skipped. Otherwise the unwrapped value goes to the struct overload
        /// below, which checks only the key.
        /// </summary>
        public static void AddIfValid<T>(this PropertyCollection properties, string key, T? value) where T : struct
        {
            if (value.HasValue)
            {
                properties.AddIfValid(key, value.Value);
            }
        }

        /// <summary>
        /// A value type cannot be null, so only the key is checked, and the value is stored boxed.
        /// </summary>
        public static void AddIfValid<T>(this PropertyCollection properties, string key, T value) where T : struct
        {
            if (!string.IsNullOrWhiteSpace(key))
            {
                properties[key] = value;
            }
        }
    }
}
