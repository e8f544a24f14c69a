/*
 * Shared JSON helpers built on Newtonsoft.Json. They serialize with camelCase names, no null
 * members and ISO dates, fill an existing object from a file, and parse JSON text without a target
 * type.
 */
using Gatherer.Facade;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Reflection;

namespace Gatherer.Util
{
    public class Json
    {
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static string serializeObject(Object obj)
        {
            var settings = new JsonSerializerSettings();
            // Property names become camelCase; for example, RangeEnd becomes rangeEnd.
            settings.ContractResolver = new DefaultContractResolver { NamingStrategy = new CamelCaseNamingStrategy() };
            settings.NullValueHandling = NullValueHandling.Ignore;
            settings.DateFormatHandling = DateFormatHandling.IsoDateFormat;
            return JsonConvert.SerializeObject(obj, settings);
        }

        /// <summary>
        /// Overwrites only the members present in the JSON, and an empty or whitespace file leaves
        /// obj unchanged. The read goes through fileUtil, so a file that is briefly locked is
        /// retried.
        /// </summary>
        public static void ReadJsonFromFile(object obj, string filePath, IFileUtil fileUtil)
        {
            log.Debug("Loading configuration from " + filePath);

            var json = fileUtil.ReadAllText(filePath);
            if (!string.IsNullOrWhiteSpace(json))
            {
                JsonConvert.PopulateObject(json, obj);
            }
        }

        /// <summary>
        /// Without a target type, Newtonsoft returns a generic token such as a JObject or JArray
        /// instead of a typed object.
        /// </summary>
        public static object DeserializeObject(string json)
        {
            return JsonConvert.DeserializeObject(json);
        }
    }
}
