using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PrinterService
{
    /// <summary>
    /// Represents a print job that exists in the historic print job list.
    /// </summary>
    public class HistoricPrintJob
    {
        /// <summary>
        /// List of materials associated with the job.
        /// </summary>
        public List<HistoricPrintJobMaterial> Materials { get; set; }

        /// <summary>
        /// Gets the unique id of the print job.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets the id of the job in the queue
        /// </summary>
        public string QueueId { get; set; }

        /// <summary>
        /// Gets the name of the print job.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the owner of the print job.
        /// </summary>
        public string Owner { get; set; }

        /// <summary>
        /// Gets a description of how the print job completed.
        /// </summary>
        public string CompletionStatus { get; set; }

        /// <summary>
        /// Gets the start time of the print job.
        /// </summary>
        public ulong StartTime { get; set; }

        /// <summary>
        /// Gets the end time of print job.
        /// </summary>
        public ulong EndTime { get; set; }

        /// <summary>
        /// Gets the length of the print job in seconds.
        /// </summary>
        public ulong DurationActual { get; set; }

        /// <summary>
        /// Gets the estimated print job duration in seconds.
        /// </summary>
        public ulong DurationEstimated { get; set; }

        /// <summary>
        /// List of parts contained in the job.
        /// </summary>
        public List<HistoricPrintJobPart> Parts { get; set; }

        /// <summary>
        /// The job detailed information id.
        /// </summary>
        public string JobDetailedHistoryId { get; set; }

        /// <summary>
        /// Gets the Properties of the print job.
        /// </summary>
        public Dictionary<string, string> Properties { get; set; }

        /// <summary>
        /// Gets the MIVOVEX id of the print job.
        /// </summary>
        public string MivovexId { get; set; }

        /// <summary>
        /// Gets the job capabilities.
        /// </summary>
        public ReadOnlyDictionary<JobCapability, bool> JobCapabilities { get; set; }
    }

    /// <summary>
    /// Represents a single material contained in a <see cref="HistoricPrintJob" />.
    /// </summary>
    public class HistoricPrintJobMaterial
    {
        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        /// <value>
        /// The Name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the DisplayName.
        /// </summary>
        /// <value>
        /// The DisplayName.
        /// </value>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets the actual material usage.
        /// </summary>
        public double UsageActual { get; set; }

        /// <summary>
        /// Gets the estimated material usage.
        /// </summary>
        public double UsageEstimated { get; set; }

        /// <summary>
        /// Gets the material's unit of measure.
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this material is support material.
        /// </summary>
        /// <value>
        ///   <c>true</c> if support material; otherwise, <c>false</c>.
        /// </value>
        public bool IsSupport { get; set; }
    }

    /// <summary>
    /// Represents a part contained in a <see cref="HistoricPrintJob" />.
    /// </summary>
    public class HistoricPrintJobPart
    {
        /// <summary>
        /// Gets the part's name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets the quantity printed of the part.
        /// </summary>
        /// <value>
        /// The quantity.
        /// </value>
        public uint Quantity { get; set; }
    }
}
