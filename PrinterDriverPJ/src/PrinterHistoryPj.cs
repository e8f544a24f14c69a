/*
 * Turns a job manager history response into the printer service's history model: a list of
 * historic jobs plus the material canisters those jobs used, merged by batch number.
 * ProcessJobManagerResponse creates the object and parses the response once. The getters then hand
 * out the results together with the watermark and metadata, which are passed in unchanged. Parsing
 * walks the jobs in response order, collecting each job's canisters into the shared dictionary
 * before converting the job itself.
 */
using System.Collections.Generic;
using System.Linq;
using PrinterService;
using PrinterServiceProxy.SvcPrinter;
using PrinterHistoryParameters = PrinterServiceProxy.SvcPrinter.PrinterHistoryParameters;
using System.Collections.ObjectModel;

namespace PrinterDriverPJ
{
    public class PrinterHistoryPj : IPrinterHistory
    {
        private readonly string _newWatermark;
        private readonly Dictionary<string, string> _printerHistoryMetaData;
        private readonly List<HistoricPrintJob> _jobs = new List<HistoricPrintJob>();
        /// <summary>
        /// Keyed by batch number across all jobs, so a batch used by several jobs yields one
        /// canister.
        /// </summary>
        private readonly Dictionary<string, HistoricPrintJobCanister> canisters = new Dictionary<string, HistoricPrintJobCanister>();

        public PrinterHistoryPj(string newWatermark, Dictionary<string, string> printerHistoryMetaData)
        {
            _newWatermark = newWatermark;
            _printerHistoryMetaData = printerHistoryMetaData;
        }

        public static PrinterHistoryPj ProcessJobManagerResponse(string newWatermark, PrinterServiceProxy.SvcPrinter.PrinterHistoryParameters response, Dictionary<string, string> printerHistoryMetaData)
        {
            var printerHistory = new PrinterHistoryPj(newWatermark, printerHistoryMetaData);
            printerHistory.ParsePrinterHistoryParameters(response);
            return printerHistory;
        }

        private void ParsePrinterHistoryParameters(PrinterServiceProxy.SvcPrinter.PrinterHistoryParameters response)
        {
            // A null or empty set leaves both the jobs and the canisters empty.
            if (response.PrinterHistoryParametersSetData == null || !response.PrinterHistoryParametersSetData.Any())
            {
                return;
            }

            response.PrinterHistoryParametersSetData.ForEach(job =>
            {
                ParseCanisters(job.jobMaterialsBatchData);
                _jobs.Add(ParseJob(job));
            });
        }

        private HistoricPrintJob ParseJob(PrinterHistoryParameters.PrinterHistoryParametersSet job)
        {
            // The job manager gives one id, so it is used for the id, the queue id and the MIVOVEX id.
            var historicPrintJob = new HistoricPrintJob
            {
                Id = job.Id,
                QueueId = job.Id,
                MivovexId = job.Id,
                Name = job.Name,
                Owner = job.Owner,
                CompletionStatus = GetCompletionStatus(job),
                StartTime = job.StartTime,
                EndTime = job.EndTime
            };
            // Negative durations are clamped to 0 before the unsigned cast, so a reported -30 is
            // stored as 0.
            historicPrintJob.DurationActual = (ulong)(job.DurationActual > 0 ? job.DurationActual : 0);
            historicPrintJob.DurationEstimated = (ulong)(job.DurationEstimated > 0 ? job.DurationEstimated : 0);
            // Both entries depend on whether a print mode name is present: without one the id is
            // "-1" and the name "Unknown", even if an id was sent.
            historicPrintJob.Properties = new Dictionary<string, string>
            {
                {"print_mode_id", job.PrintModeTypeName != null ? job.PrintModeTypeId.ToString() : "-1"},
                {"print_mode_name", job.PrintModeTypeName != null ? job.PrintModeTypeName : "Unknown"}
            };
            // A null resin list gives an empty materials list; every material is given grams as
            // its unit and its name as its display name.
            historicPrintJob.Materials = job.resinsList != null
                ? job.resinsList.ConvertAll(resin => new HistoricPrintJobMaterial
                {
                    Name = resin.Name,
                    DisplayName = resin.Name,
                    UsageActual = resin.UsageActual,
                    UsageEstimated = resin.UsageEstimated,
                    IsSupport = resin.IsSupport,
                    Unit = "g"
                })
                : new List<HistoricPrintJobMaterial>();
            // A job can be reprinted only when its job file is not missing.
            historicPrintJob.JobCapabilities = new ReadOnlyDictionary<JobCapability, bool>(new Dictionary<JobCapability, bool>() {{JobCapability.CanReprint, !job.IsMissingJobFile}});
            // Unlike Materials, Parts stays null when the job has no model list; a quantity of
            // zero or less is stored as 1.
            historicPrintJob.Parts = job.jobModels?.Select(jobModel => new HistoricPrintJobPart
            {
                Name = jobModel.Name,
                Quantity = (uint)(jobModel.Quantity > 0 ? jobModel.Quantity : 1)
            }).ToList();

            return historicPrintJob;
        }

        private void ParseCanisters(List<PrinterHistoryParameters.HistoryPrintJobMaterialBatchData> materialBatchData)
        {
            (materialBatchData != null
                   ? materialBatchData.ConvertAll(batchData => new HistoricPrintJobCanister
                   {
                       Name = batchData.MaterialName,
                       BatchNumber = batchData.BatchNumber,
                       IsSupport = batchData.IsSupport
                   })
                   : new List<HistoricPrintJobCanister>())
                .ForEach(newCanister =>
                {
                    // The first canister seen for a batch number is kept, with its name and
                    // support flag; later ones with the same batch only add their values to it.
                    if (!canisters.TryGetValue(newCanister.BatchNumber, out var canister))
                    {
                        canisters.Add(newCanister.BatchNumber, newCanister);
                        canister = newCanister;
                    }

                    canister.CanisterValues.AddRange(newCanister.CanisterValues);
                });
        }

        private static string GetCompletionStatus(PrinterHistoryParameters.PrinterHistoryParametersSet job)
        {
            // The job manager's own text wins unless it is null or blank; only then is the numeric
            // status converted to a string.
            return string.IsNullOrWhiteSpace(job.CompletionStatusText)
                ? JobConverter.GetHistoryCompletionStatusString(job.CompletionStatus)
                : job.CompletionStatusText;
        }

        public List<HistoricPrintJob> GetJobs()
        {
            // Returns the internal list itself, so changes made by one caller are seen by later
            // callers.
            return _jobs;
        }

        public List<HistoricPrintJobCanister> GetCanisters()
        {
            // Builds a new list on each call; its order follows the dictionary and is not defined.
            return canisters.Values.ToList();
        }

        public Dictionary<string, string> GetPrinterHistoryMetadata()
        {
            return _printerHistoryMetaData;
        }

        public string GetWatermark()
        {
            return _newWatermark;
        }
    }
}
