/*
 * Settings tied to the file path given to the base class; the two added values are plain stored
 * auto-properties.
 */
using AlveRia.Config;
using Newtonsoft.Json;

namespace Peldenor.Types.Config
{
    public class JsonFdmBuildServiceConfig : JsonServiceConfig, IFdmBuildServiceConfig
    {
        public JsonFdmBuildServiceConfig(string configFilePath)
            : base(configFilePath)
        {
        }

        public bool SaveInsightJobFiles { get; set; }

        public string InsightJobFilesDir { get; set; }
    }
}
