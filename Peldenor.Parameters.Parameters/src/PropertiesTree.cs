/*
 * Keeps a flat key-value selection and, for registry groups, sections holding the subset of keys
 * that belong to each group, then writes both as one JSON document. AddGroupSelection looks up the
 * group's definition paths in the registry, copies the matching values from a source into a new
 * dictionary and appends it to that group's list, so repeated calls for one group produce several
 * sections. Save serializes the flat selection and merges the group lists into it as arrays keyed
 * by group id.
 */
using Newtonsoft.Json;
using Peldenor.Types.Parameter;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Peldenor.Parameters.Parameters
{
    public class PropertiesTree
    {
        private readonly ParameterRegistry _registry;
        /// <summary>
        /// Holds the dictionary returned by the selection's Values and makes no copy of it, so Keys
        /// and Save see whatever that dictionary holds when they are called.
        /// </summary>
        private readonly IDictionary<string, string> _selection;
        private readonly IDictionary<string , List<IDictionary<string, string>>> _groups = new Dictionary<string, List<IDictionary<string, string>>>();

        public PropertiesTree(ParameterRegistry registry, PropertiesSelection selection) 
        {
            _registry = registry;
            _selection = selection.Values;
        }

        public IEnumerable<string> Keys()
        {
            return _selection.Keys;
        }

        public PropertiesSelection AddGroupSelection(string groupId)
        {
            return AddGroupSelection(groupId, _selection);
        }

        private PropertiesSelection AddGroupSelection(string groupId, IDictionary<string, string> source)
        {
            // Paths missing from the source are skipped rather than written as null, so a group
            // with no matching keys yields an empty section.
            var keys = _registry.DefsForGroup(groupId).Select(def => def.Path).ToArray();
            var selection = new Dictionary<string, string>();
            foreach (var key in keys)
            {
                if (source.TryGetValue(key, out var v))
                {
                    selection[key] = v;
                }
            }

            var records = new PropertiesSelection(selection, null);
            // The first call for a group id creates its list, and later calls append to that same
            // list.
            if (!_groups.TryGetValue(groupId, out var sections))
            {
                sections = new List<IDictionary<string, string>>();
            }
            _groups[groupId] = sections;
            sections.Add(selection);
            return records;
        }

        public PropertiesSelection AddGroupSelection(string groupId, PropertiesSelection source)
        {
            return AddGroupSelection(groupId, source.Values);
        }

        public void Save(string fileName)
        {
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            using (StreamWriter file = File.CreateText(fileName))
            {
                var serializer = new JsonSerializer
                {
                    Culture = CultureInfo.InvariantCulture,
                    Formatting = Formatting.Indented,
                    NullValueHandling = NullValueHandling.Ignore
                };

                var tree = Newtonsoft.Json.Linq.JObject.FromObject(_selection, serializer);
                if (_groups.Count > 0)
                {
                    var groups = Newtonsoft.Json.Linq.JObject.FromObject(_groups, serializer);
                    // With union array handling, each group id becomes a JSON array of its section
                    // objects placed beside the flat keys.
                    tree.Merge(groups, new Newtonsoft.Json.Linq.JsonMergeSettings
                    {
                        MergeArrayHandling = Newtonsoft.Json.Linq.MergeArrayHandling.Union
                    });
                }
                using (JsonTextWriter writer = new JsonTextWriter(file) {
                    Formatting = Formatting.Indented,
                    Culture = CultureInfo.InvariantCulture 
                })
                {
                    tree.WriteTo(writer);
                }
            }
        }
    }
}
