/*
 * Holds one option as a value plus a display name, and turns CategoryValueNameTable data into a
 * map from each category to its entries, in list order.
 */
using System;
using System.Collections.Generic;
using Telnedex.Model;
using MoreLinq;

namespace Peldenor.Parameters.Parameters
{
    public class DisplayEntry : IDisplayEntry, INameValue
    {
        protected readonly string _name;
        protected readonly string _value;

        private static DisplayEntry[] createEntries(ParameterCategory category, List<ValueName> entries)
        {
            DisplayEntry[] result = new DisplayEntry[entries.Count];
            entries.ForEach((item, index) =>
            {
                DisplayEntry entry = new DisplayEntry(item.value, item.name);
                result[index] = entry;
            });
            return result;
        }

        public static Dictionary<ParameterCategory, DisplayEntry[]> createDictionary(CategoryValueNameTable[] dictionary)
        {
            Dictionary<ParameterCategory, DisplayEntry[]> dictionaryMap =
                new Dictionary<ParameterCategory, DisplayEntry[]>();
            // A category that appears twice in the input overwrites the entries built for it
            // earlier.
            dictionary.ForEach(item => { dictionaryMap[item.category] = createEntries(item.category, item.entries); });

            return dictionaryMap;
        }

        public DisplayEntry(string value, string name)
        {
            _value = value;
            // A blank name falls back to the value, so ("0.2", " ") gives "0.2" as both Name and
            // DisplayName.
            _name = String.IsNullOrWhiteSpace(name) ? value : name;
        }

        public string Name => _name;

        public string Value => _value;

        public string DisplayName => _name;

        public bool matches(string valueStr, bool caseSensitive)
        {
            if (valueStr == null)
            {
                return false;
            }
            // Compares the value alone, not the name, in the invariant culture, and ignores case
            // unless caseSensitive is set.
            return String.Equals(_value, valueStr, caseSensitive ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
