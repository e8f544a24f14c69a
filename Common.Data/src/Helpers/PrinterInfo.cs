using System;

namespace Common.Data.Helpers
{
    /// <summary>
    /// Printer Info class
    /// Why external printer info class and not using printer class as it is ?
    /// 1. For future compatibility
    /// 2. We need it as WCF data contract, which the printer class cannot be 
    /// because of potential circular reference
    /// </summary>
    public class PrinterInfo
    {
        /// <summary>
        /// Machine Type ID which is a part of the printer class as well
        /// </summary>
        public int MachineTypeId { get; set; }

        /// <summary>
        /// Machine name for internal use
        /// </summary>
        public string MachineName { get; set; }

        /// <summary>
        /// Machine display name for user presentation
        /// </summary>
        public string MachineDisplayName { get; set; }

        /// <summary>
        /// Machine unique ID
        /// </summary>
        public string MachineUniqueId { get; set; }
    }
}
