using System;
using System.IO;
using GathererRefactor.Configuration;

namespace Gatherer
{
    /// <summary>
    /// Keeps per-user and machine-wide data under separate ZalneVikPrint folders in ApplicationData
    /// and CommonApplicationData.
    /// </summary>
    public class ZalneVikConfig : Config
    {
        public ZalneVikConfig()
        {
            DataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Brisavia", "ZalneVikPrint", "DataService");
            CommonDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Brisavia", "ZalneVikPrint", "DataService");
        }
    }
}
