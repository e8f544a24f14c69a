/*
 * Fallback settings whose getters return false and null and whose setters discard every value
 * written.
 */
using AlveRia.Config;

namespace Peldenor.Types.Config
{
    public class DefaultFdmBuildServiceConfig : DefaultServiceConfig, IFdmBuildServiceConfig
    {
        public bool SaveInsightJobFiles { get { return false; } set { return; } }

        public string InsightJobFilesDir { get { return null; } set { return; } }
    }
}
