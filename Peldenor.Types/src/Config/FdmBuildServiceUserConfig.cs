/*
 * The base class gets a defaults factory, a factory that builds a JsonFdmBuildServiceConfig from a
 * path, and the name FDMBuildService; the two extra properties forward to whichever object it
 * holds.
 */
using AlveRia.Config;

namespace Peldenor.Types.Config
{
    public class FdmBuildServiceUserConfig : UserConfig, IFdmBuildServiceConfig
    {
        readonly IFdmBuildServiceConfig _config;
        public FdmBuildServiceUserConfig()
            : base(DefaultConfigCreator, path => new JsonFdmBuildServiceConfig(path), "FDMBuildService")
        {
            // The cast throws InvalidCastException if that object lacks IFdmBuildServiceConfig;
            // both factories here produce types that implement it.
            _config = (IFdmBuildServiceConfig)base._config;
        }

        static DefaultServiceConfig DefaultConfigCreator()
        {
            return new DefaultFdmBuildServiceConfig
            {
                ZmqTransport =
                {
                    Port = 4636,
                    EventPort = 4637,
                    WorkerPort = 4638
                }
            };
        }

        public bool SaveInsightJobFiles
        {
            get => _config.SaveInsightJobFiles;
            set => _config.SaveInsightJobFiles = value;
        }

        public string InsightJobFilesDir
        {
            get => _config.InsightJobFilesDir;
            set => _config.InsightJobFilesDir = value;
        }
    }
}
