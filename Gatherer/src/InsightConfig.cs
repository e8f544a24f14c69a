using System;
using System.IO;
using GathererRefactor.Configuration;

namespace Gatherer
{
    /// <summary>
    /// Marks the config as started by Insight and keeps data under FDMControlCenter folders, apart
    /// from the ZalneVikPrint data.
    /// </summary>
    public class InsightConfig : Config
    {
        public InsightConfig()
        {
            DataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Brisavia", "FDMControlCenter", "DataService");
            CommonDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Brisavia", "FDMControlCenter", "DataService");
            IsStartedByInsight = true;
        }
    }
}
