/*
 * Extends the base service settings with the SaveInsightJobFiles flag and the InsightJobFilesDir
 * string.
 */
using AlveRia.Config;

namespace Peldenor.Types.Config
{
    public interface IFdmBuildServiceConfig : IServiceConfig
    {
        bool SaveInsightJobFiles { get; set; }

        string InsightJobFilesDir { get; set; }
    }
}
