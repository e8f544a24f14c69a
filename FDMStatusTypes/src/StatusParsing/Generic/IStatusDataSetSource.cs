using System;
using System.Linq;

namespace FDMStatusTypes.StatusParsing.Generic
{
    /// <summary>
    /// Source of Xml Status Data for all printers (Modelers, Tanks, printer service, etc).
    /// </summary>
    public interface IStatusDataSetSource: IDisposable
    {
        /// <summary>
        /// Identifying details for the printer sourcing the timeline data (from the header section).
        /// </summary>
        string CurrentModelerIp { get; }
        /// <summary>
        /// Name and printer type are also read from the header section.
        /// </summary>
        string CurrentModelerName { get; }
        string PrinterType { get; }

        /// <summary>
        /// Access to loaded data set.
        /// </summary>
        IStatusDataSet DataSet { get; }

        /// <summary>
        /// Data source details.
        /// </summary>
        string XmlFileName { get; }
        /// <summary>
        /// Must be disposed by the owner, since this source implements IDisposable; check Valid
        /// before reading DataSet.
        /// </summary>
        bool Valid { get; }
    }
}
