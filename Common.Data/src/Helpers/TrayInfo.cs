using Common.Data.Helpers.Database.JobMgmt;
using System.Linq;

namespace Common.Data.Helpers
{
    /// <summary>
    /// tray info class
    /// Why external tray info class and not using tray class as it is ?
    /// 1. For future compatibility
    /// 2. We need it as WCF data contract, because the tray class contains many fields which cannot be
    /// passed to a client application. (e.g: Jobmngr class...)
    /// </summary>
    public class TrayInfo
    {
        /// <summary>
        /// Estimation data from .object file
        /// </summary>
        public EstimationDataFromFile EstimationData { get; set; }

        /// <summary>
        /// snapshot file data
        /// </summary>
        public byte[] SnapshotData { get; set; }

        /// <summary>
        /// print mode in the tray
        /// </summary>
        public int PrintMode { get; set; }

        /// <summary>
        /// the type of the slicer according to the demo model in the tray file.
        /// </summary>
        public int SlicerType { get; set; }
    }
}
