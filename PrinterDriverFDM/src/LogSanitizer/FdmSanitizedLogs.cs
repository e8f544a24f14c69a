/*
 * Collects the sanitized files from one pass together with the watermarks they advance, and
 * reports the combined watermark as JSON. Job logs and config logs come in through separate
 * methods, and each method sets only its own watermark fields.
 */
using Newtonsoft.Json;
using PrinterService;
using System.Collections.Generic;

namespace PrinterDriverFDM.LogSanitizer
{
    public class FdmSanitizedLogs : ISanitizedLogs
    {
        private readonly List<SanitizedPrinterFile> _logs = new List<SanitizedPrinterFile>();
        private readonly FDMWatermarks watermarks = new FDMWatermarks();

        public List<SanitizedPrinterFile> GetLogs() => _logs;

        public string GetWatermark(string prevWatermark)
        {
            // When no job log was added in this pass, the job watermark from the previous JSON is
            // carried forward. No other field is read back from prevWatermark.
            if (watermarks.JobLogWatermark == null && !string.IsNullOrEmpty(prevWatermark))
            {
                watermarks.JobLogWatermark = JsonConvert.DeserializeObject<FDMWatermarks>(prevWatermark)?.JobLogWatermark;
            }
            // Unset fields are left out of the JSON instead of being written as null.
            return JsonConvert.SerializeObject(watermarks, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });
        }

        public void AddJobLog(SanitizedJobLogFile sanitizedJobLogFile)
        {
            if (sanitizedJobLogFile != null)
            {
                _logs.Add(sanitizedJobLogFile);
                // When several job logs are added, the last one's watermark is the one kept.
                watermarks.JobLogWatermark = sanitizedJobLogFile.WaterMark.ToString();
            }
        }

        public void AddConfigLogs(IEnumerable<SanitizedPrinterFile> sanitizedfilesFromConfig, FDMWatermarks updatedWatermarks)
        {
            _logs.AddRange(sanitizedfilesFromConfig);
            watermarks.FoxrunWatermark = updatedWatermarks.FoxrunWatermark;
            watermarks.MessagesWatermark = updatedWatermarks.MessagesWatermark;
            watermarks.SystemLogWatermark = updatedWatermarks.SystemLogWatermark;
        }
    }
}
