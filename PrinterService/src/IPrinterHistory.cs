/*
 * Exposes a fetched printer history: past jobs, canisters, metadata pairs and a watermark string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PrinterService
{
    public interface IPrinterHistory
    {
        List<HistoricPrintJob> GetJobs();

        List<HistoricPrintJobCanister> GetCanisters();

        Dictionary<string, string> GetPrinterHistoryMetadata();

        string GetWatermark();
    }
}
