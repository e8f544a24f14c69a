/*
 * Turns one print-job history response into an IPrinterHistory. ProcessPrinterHistoryResponse
 * creates the instance with the response's watermark and converts each job, in response order,
 * into a PrinterService.HistoricPrintJob; the getters then hand back what was built. The using
 * aliases tie the short job, canister, material and part names to the PrinterService types. The
 * canister and metadata dictionaries are not filled anywhere in this class, so GetCanisters
 * returns an empty list and GetPrinterHistoryMetadata an empty dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using PrinterService;
using X3DAPIv3.Model;
using HistoricPrintJob = PrinterService.HistoricPrintJob;
using HistoricPrintJobCanister = PrinterService.HistoricPrintJobCanister;
using HistoricPrintJobMaterial = PrinterService.HistoricPrintJobMaterial;
using HistoricPrintJobPart = PrinterService.HistoricPrintJobPart;

namespace PrinterDriverPBF
{
    public class PrinterHistoryPBF : IPrinterHistory
    {
        private readonly string _newWatermark;
        private readonly List<PrinterService.HistoricPrintJob> _jobs = new List<PrinterService.HistoricPrintJob>();
        private readonly Dictionary<string, HistoricPrintJobCanister> _canisters = new Dictionary<string, HistoricPrintJobCanister>();
        private readonly Dictionary<string, string> _printerHistoryMetaData = new Dictionary<string, string>();
        
        public PrinterHistoryPBF(string newWatermark)
        {
            _newWatermark = newWatermark;
        }
        
        public static IPrinterHistory ProcessPrinterHistoryResponse(PrintJobResponsePBF response)
        {
            var printerHistory = new PrinterHistoryPBF(response.Watermark);
            printerHistory.ParsePrinterHistoryParameters(response);
            return printerHistory;
        }
        
        private void ParsePrinterHistoryParameters(PrintJobResponsePBF response)
        {
            // A null or empty Data list leaves no jobs, but the history is still returned carrying
            // the watermark.
            if (response.Data == null || !response.Data.Any()) return;
            
            response.Data.ForEach(job => { _jobs.Add(ParseJob(job)); });
        }
        
        /// <summary>
        /// Maps one job; its Parts and Materials lists must not be null, since ConvertAll is called
        /// on them directly.
        /// </summary>
        private HistoricPrintJob ParseJob(HistoricPrintJobPBF job)
        {
            // The job Id fills both Id and MivovexId, and missing durations, quantities and usage
            // become 0. Every material gets UsageEstimated -1 and IsSupport false, and its unit
            // becomes the enum member attribute value of the v3 unit enum. The four error fields
            // go into Properties, with ErrorCode converted to text.
            return new HistoricPrintJob
            {
                Id = job.Id,
                MivovexId = job.Id,
                Name = job.JobName,
                Owner = job.Owner,
                CompletionStatus = job.CompletionStatus,
                StartTime = PrinterServiceWrapperUtils.UnixTimestampFromDatetime(job.StartTime),
                EndTime = PrinterServiceWrapperUtils.UnixTimestampFromDatetime(job.EndTime),
                DurationActual = (ulong) (job.ActualDuration ?? 0),
                DurationEstimated = (ulong) (job.EstimatedDuration ?? 0),
                Parts = job.Parts.ConvertAll(part => new HistoricPrintJobPart
                {
                    Name = part.Name,
                    Quantity = (uint)(part.Quantity??0)
                }),
                Materials = job.Materials.ConvertAll(material => new HistoricPrintJobMaterial
                {
                    Name = material.Name,
                    DisplayName = material.DisplayName,
                    UsageActual = material.AmountUsage ?? 0,
                    UsageEstimated = -1,
                    Unit = PrinterServiceWrapperUtils.GetEnumMemberAttrValue(typeof(X3DAPIv3.Model.HistoricPrintJobMaterialPBF.UnitEnum), material.Unit),
                    IsSupport = false
                }),
                Properties = new Dictionary<string, string>
                {
                    {"ErrorCode", job.ErrorCode.ToString()},
                    {"ErrorMsg", job.ErrorMsg},
                    {"ErrorName", job.ErrorName},
                    {"ErrorSource", job.ErrorSource}
                }
            };
        }
        
        public List<HistoricPrintJobCanister> GetCanisters()
        {
            return _canisters.Values.ToList();
        }

        public List<HistoricPrintJob> GetJobs()
        {
            // Returns the internal list itself, so changes made by a caller show up in this
            // history; GetCanisters, by contrast, builds a new list on each call.
            return _jobs;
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
