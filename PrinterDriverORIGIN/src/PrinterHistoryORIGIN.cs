/*
 * Converts one page of printer history nodes into HistoricPrintJob records for the printer
 * service, alongside a watermark and metadata the caller supplies. ProcessResponse builds the
 * instance and parses the page. Each node is mapped on its own, and a node whose mapping throws is
 * dropped without failing the rest. Completion status is derived from each node's error and end
 * time.
 */
using PrinterDriverORIGIN.Models;
using PrinterService;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PrinterDriverORIGIN
{
    public class PrinterHistoryORIGIN : IPrinterHistory
    {
        /// <summary>
        /// Filled only during parsing, and GetJobs hands out this same list, not a copy.
        /// </summary>
        private readonly List<HistoricPrintJob> _jobs = new List<HistoricPrintJob>();
        private readonly string _newWatermark;
        private readonly Dictionary<string, HistoricPrintJobCanister> canisters = new Dictionary<string, HistoricPrintJobCanister>();
        private readonly Dictionary<string, string> _printerHistoryMetaData;
        /// <summary>
        /// Used by ParseJob to convert minutes to seconds and milliseconds to seconds.
        /// </summary>
        private readonly uint MinuteInSeconds = 60;
        private readonly uint SecondsInMs = 1000;

        public PrinterHistoryORIGIN(string newWatermark, Dictionary<string, string> printerHistoryMetaData)
        {
            _newWatermark = newWatermark;
            _printerHistoryMetaData = printerHistoryMetaData;
        }

        public static PrinterHistoryORIGIN ProcessResponse(string newWatermark, OriginPrinterHistoryPage response, Dictionary<string, string> printerHistoryMetaData)
        {
            var printerHistoryORIGIN = new PrinterHistoryORIGIN(newWatermark, printerHistoryMetaData);
            printerHistoryORIGIN.ParsePrinterHistoryParameters(response);
            return printerHistoryORIGIN;
        }

        private void ParsePrinterHistoryParameters(OriginPrinterHistoryPage response)
        {
            // A null or empty edge list leaves the job list empty, so GetJobs returns an empty
            // list rather than null.
            if (response.Edges == null || response.Edges.Count() == 0)
                return;

            foreach (Edge edge in response.Edges)
            {
                var job = ParseJob(edge.Node);
                if (job != null)
                    _jobs.Add(job);
            }
        }


        private HistoricPrintJob ParseJob(HistoryNode node)
        {
            try
            {
                // Minutes are multiplied by 60 and floored to whole seconds, so 3 minutes gives
                // 180, and 0 or less gives 0.
                var printTimeActual = node.PrintTimeMinutes > 0 ? (ulong)Math.Floor((double)(node.PrintTimeMinutes * MinuteInSeconds)) : 0;

                // Millisecond stamps become seconds by dividing by 1000, so 1500000 gives 1500.
                var startTime = node.StartTime / SecondsInMs;
                var endTime = node.EndTime / SecondsInMs;

                return new HistoricPrintJob
                {
                    Id = node.Id,
                    QueueId = node.Id,
                    MivovexId = node.Id,
                    Name = node.Name,
                    Owner = node.Job?.Model?.Owner?.Name,

                    CompletionStatus = GetCompletionStatus(node),
                    StartTime = startTime,
                    EndTime = endTime,
                    DurationActual = printTimeActual,
                    DurationEstimated = 0,
                    Properties = null,
                    Materials = new List<HistoricPrintJobMaterial>
                    {
                        new HistoricPrintJobMaterial
                        {
                            // A job with no Material gives a null name here.
                            Name = node.Job?.Material?.Name,
                            DisplayName = node.Job?.Material?.Name,
                            UsageActual = (double)(node.Job?.Model?.Volume / 1000 ?? 0),
                            UsageEstimated = 0,
                            IsSupport = false,
                            Unit = "cm³",
                        }
                    },
                    JobCapabilities = new ReadOnlyDictionary<JobCapability, bool>(
                        new Dictionary<JobCapability, bool>{{ JobCapability.MultimaterialPrinting, true }}),
                    Parts = new List<HistoricPrintJobPart>{new HistoricPrintJobPart{Name = node.Job?.Model?.Name, Quantity = 1}},
                };
            }
            catch (Exception)
            {
                // Any exception while mapping, such as one from a null node, drops only that job.
                return null;
            }
        }

        /// <summary>
        /// Evaluate errors and end time to determine completion status
        /// to send back to Access Service
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        string GetCompletionStatus(HistoryNode node)
        {
            // An error with no end time (missing or 0) is Error, and no error with a positive end
            // time is Success. Anything else, such as an error with an end time, is Unknown.
            if (node?.Error != null && (node?.EndTime ?? 0) == 0)
            {
                return PrintJobResultStatus.Error.ToString();
            }

            if (node?.Error == null && node?.EndTime > 0)
            {
                return PrintJobResultStatus.Success.ToString();
            }

            return PrintJobResultStatus.Unknown.ToString();
        }

        public List<HistoricPrintJob> GetJobs()
        {
            return _jobs;
        }

        public List<HistoricPrintJobCanister> GetCanisters()
        {
            return null;
        }

        public Dictionary<string, string> GetPrinterHistoryMetadata()
        {
            return _printerHistoryMetaData;
        }

        /// <summary>
        /// Returns the watermark passed in, unchanged; it is never derived from the parsed page.
        /// </summary>
        public string GetWatermark()
        {
            return _newWatermark;
        }
    }
}
