// Stand-in for FX.Configuration: a configuration class whose public properties are filled from a JSON file.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace FX.Configuration
{
    /// <summary>
    /// Names the JSON key a property is read from and the value it takes when the file lacks it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ConfigPropertyAttribute : Attribute
    {
        public string Key { get; set; }
        public object DefaultValue { get; set; }
    }

    /// <summary>
    /// The constructor reads the file and sets every public settable property of the derived
    /// class: from the key named by its ConfigProperty (else its own name), nested objects, lists
    /// and dictionaries included; a missing key leaves the ConfigProperty default, or the
    /// property untouched.
    /// </summary>
    public abstract class JsonConfiguration
    {
        protected JsonConfiguration(string configFilePath)
        {
            var json = JObject.Parse(File.ReadAllText(configFilePath));
            var properties = GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite && p.GetIndexParameters().Length == 0);
            foreach (var property in properties)
            {
                var attribute = property.GetCustomAttribute<ConfigPropertyAttribute>();
                var token = json.GetValue(attribute?.Key ?? property.Name, StringComparison.OrdinalIgnoreCase);
                if (token != null)
                {
                    property.SetValue(this, token.Type == JTokenType.Null ? null : token.ToObject(property.PropertyType));
                }
                else if (attribute != null)
                {
                    property.SetValue(this, attribute.DefaultValue == null ? null : JToken.FromObject(attribute.DefaultValue).ToObject(property.PropertyType));
                }
            }
        }
    }
}
