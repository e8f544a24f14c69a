/*
 * Keeps two in-memory job lists for one printer, picked by its serial number: the queued jobs and
 * the finished-print history. Each refresh fetches its list through the API object, converts every
 * returned edge into a PrintJob, and then replaces the whole list with one assignment, so a reader
 * gets either the old list or the new one. While converting, each job's model thumbnail URL is put
 * into the shared image cache under the job or print id. Both getters return whatever the last
 * refresh stored, which is an empty list until a refresh has run.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NLog;
using PrinterDriverORIGIN.Converters;
using PrinterDriverORIGIN.Interfaces;
using PrinterDriverORIGIN.Models;
using PrinterService;

namespace PrinterDriverORIGIN
{
    public class PrinterQueueORIGIN : IPrinterQueue
    {
        /// <summary>
        /// Replaced as a whole by RefreshJobs rather than edited in place; GetJobs hands out this
        /// list itself.
        /// </summary>
        private List<PrintJob> _queue;
        /// <summary>
        /// Kept oldest first by the sort in GetHistory, which GetArchivedJobs relies on to take the
        /// newest entries from the tail.
        /// </summary>
        private List<PrintJob> _archivedQueue;
        private readonly IOriginAPI _originAPI;
        private readonly IImageCache _imageCache;
        /// <summary>
        /// Sent with every API call to choose which printer's jobs and history are fetched.
        /// </summary>
        private readonly string _serialNumber;
        private readonly OriginLogger _logger;
        /// <summary>
        /// Upper limits passed to the API as the number of queued jobs and history entries to
        /// request.
        /// </summary>
        private const int MAX_JOB = 25;
        private const int MAX_HISTORY = 50;

        public PrinterQueueORIGIN(IOriginAPI originAPI, IImageCache imageCache, string serialNumber)
        {
            _serialNumber = serialNumber;
            _originAPI = originAPI;
            _imageCache = imageCache;
            _queue = new List<PrintJob>();
            _archivedQueue = new List<PrintJob>();
            _logger = new OriginLogger(LogManager.GetCurrentClassLogger());
        }

        public IEnumerable<PrintJob> GetJobs()
        {
            return _queue;
        }

        /// <summary>
        /// Returns the last maxJobCount history entries, which are the most recent given the
        /// oldest-first sort. For example, with 60 entries and maxJobCount 10, beginIdx is 50 and
        /// entries 50 to 59 come back; with 8 entries beginIdx is 2 below zero and all 8 are
        /// returned. A count of zero gives an empty result, and a negative count throws.
        /// </summary>
        public IEnumerable<PrintJob> GetArchivedJobs(int maxJobCount)
        {
            if (maxJobCount < 0) throw new System.ArgumentOutOfRangeException();

            int beginIdx = _archivedQueue.Count - maxJobCount;
            if (beginIdx > 0)
            {
                return _archivedQueue.GetRange(beginIdx, maxJobCount);
            }
            return _archivedQueue;
        }

        /// <summary>
        /// History is fetched first and the queue second; each call awaits its own API request, so
        /// the two run one after the other.
        /// </summary>
        public async Task RefreshAllQueues()
        {
            await Refreshistory();
            await RefreshJobs();
        }

        public async Task RefreshJobs()
        {
            _queue = await GetQueue();
        }

        public async Task Refreshistory()
        {
            _archivedQueue = await GetHistory();
        }

        /// <summary>
        /// Asks for at most MAX_HISTORY prints, and a null response gives an empty list. A node
        /// that fails to convert is left out of the list, but its thumbnail is still cached under
        /// the print node id.
        /// </summary>
        private async Task<List<PrintJob>> GetHistory()
        {
            List<PrintJob> archivedQueue = new List<PrintJob>();
            OriginPrinterHistory history = await _originAPI.GetPrinterHistory(_serialNumber, MAX_HISTORY);
            if (history == null)
            {
                return archivedQueue;
            }

            foreach (var edge in history?.MyPrints?.Edges)
            {
                var printJob = ConvertHistory(edge.Node, true);
                if (printJob != null)
                    archivedQueue.Add(printJob);
                if (edge.Node.Job?.Model != null)
                {
                    _imageCache.TryAddImagePath(edge.Node.Id, edge.Node.Job.Model.ThumbnailUrl);
                }
            }

            // Oldest first by StartTime in seconds, so the newest prints end up at the tail where
            // GetArchivedJobs reads them.
            archivedQueue.Sort((printJobA, printJobB) => printJobA.StartTime < printJobB.StartTime ? -1 : 1);
            return archivedQueue;
        }

        /// <summary>
        /// Asks for at most MAX_JOB queued jobs, and a null response gives an empty list. An
        /// exception inside the loop, including one from a missing jobs collection, ends it early
        /// and returns the jobs converted up to that point.
        /// </summary>
        private async Task<List<PrintJob>> GetQueue()
        {
            List<PrintJob> jobQueue = new List<PrintJob>();
            JobsData queueData = await _originAPI.GetJobs(_serialNumber, MAX_JOB);

            if (queueData == null)
            {
                return jobQueue;
            }

            try
            {
                foreach (var edge in queueData.PrinterJobInfo?.Jobs?.Edges)
                {
                    var printJob = ConvertJob(edge.Job);
                    if (printJob != null)
                        jobQueue.Add(printJob);
                    if (edge.Job?.Model != null)
                    {
                        // Queued jobs are cached under the job id, whereas history entries use the
                        // print node id.
                        _imageCache.TryAddImagePath(edge.Job.Id, edge.Job?.Model?.ThumbnailUrl);
                    }
                }
            }
            catch (System.Exception)
            {
                return jobQueue;
            }

            return jobQueue;
        }

        private JobMaterialInfo ConstructJobMaterialInfo(HistoryNode node)
        {
            return null;
        }

        /// <summary>
        /// An error always means Error, even when an end time is set. Otherwise a positive end time
        /// means Success, and no end time means Unknown. For example, no error and an EndTime of
        /// 300000 gives Success.
        /// </summary>
        private PrintJobResultStatus? ConstructResultStatus(HistoryNode node)
        {
            if (node.Error != null)
                return PrintJobResultStatus.Error;

            if (node.EndTime > 0)
                return PrintJobResultStatus.Success;

            return PrintJobResultStatus.Unknown;
        }

        /// <summary>
        /// Gives null, not an empty list, when there is no error, so a clean print has no warnings
        /// list at all. An error becomes one warning that holds its message.
        /// </summary>
        private static List<Warning> ConstructJobWarnings(HistoryNode node)
        {
            if (node.Error == null)
                return null;

            return new List<Warning>()
            {
                new Warning(node.Error.Message)
            };
        }

        private static List<PrintJobStatus> ConstructJobStatuses(HistoryNode node)
        {
            return new List<PrintJobStatus>();
        }

        private static List<PrintJobStatus> ConstructJobStatuses(Job node)
        {
            return new List<PrintJobStatus>();
        }

        /// <summary>
        /// History times arrive in milliseconds and are stored in seconds, while elapsed time is in
        /// whole minutes. For example, a start of 120000 ms and an end of 300000 ms give times of
        /// 120 and 300 seconds and an elapsed build time of 3 minutes. A job with no end time takes
        /// its start time as its end. Any exception yields null, and the caller skips that edge.
        /// </summary>
        private PrintJob ConvertHistory(HistoryNode node, bool isArchived)
        {
            try
            {
                const int msToSeconds = 1000;
                const int msToMinutes = 60000;

                return new PrintJob
                {
                    JobId = node.Job?.Id,
                    Owner = node.Job?.Model?.Owner?.Name,
                    Filename = node.Name,
                    StartTime = node.StartTime / msToSeconds,
                    EndTime = node != null && node.EndTime > 0 ? node.EndTime / msToSeconds : node.StartTime / msToSeconds,
                    EstimatedBuildTimeInMins = 0,
                    ElapsedBuildTimeInMins = node.EndTime > 0 ? (node.EndTime - node.StartTime) / msToMinutes : 0,
                    Progress = 0,
                    SubmitTime = node.StartTime / msToSeconds,
                    GeneratedUniqueId = node.Id,
                    JobMaterialInfo = ConstructJobMaterialInfo(node),
                    JobMaterialEstimateInfo = null,
                    CurrentSliceNumber = 0,
                    TotalNumberOfSlices = node == null || node.NumDataSlices == null ? 0 : (ulong)node.NumDataSlices,
                    IsArchived = isArchived,
                    PrintResultStatus = ConstructResultStatus(node),
                    JobStatuses = ConstructJobStatuses(node),
                    Warnings = ConstructJobWarnings(node),
                    JobCapabilities = null,
                    CustomDisplayableProperties = new HashSet<CustomDisplayableProperty>()
                    {
                        new CustomDisplayableProperty
                        {
                            // Repeats the node id, which is also the GeneratedUniqueId, as a key
                            // and value pair among the displayable properties.
                            Key = "Print ID",
                            Value = node.Id
                        }
                    },
                    PrinterSpecificOptions = null
                };
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Queued jobs carry no timing or progress. PrintTime is treated as seconds: 5400 gives an
        /// estimated 90 minutes. A null Tray gives no options; a null node yields null.
        /// </summary>
        private PrintJob ConvertJob(Job node)
        {
            try
            {
                Dictionary<string, string> options = node.Tray?.ToDictionary();

                // A missing owner becomes an empty string here, while history entries leave a
                // missing owner as null.
                return new PrintJob
                {
                    JobId = node.Id,
                    Owner = node?.Owner == null ? "" : node.Owner?.Name,
                    Filename = node?.Name,
                    StartTime = 0,
                    EndTime = 0,
                    EstimatedBuildTimeInMins = (ulong)node.PrintTime / 60,
                    ElapsedBuildTimeInMins = 0,
                    Progress = 0,
                    SubmitTime = 0,
                    GeneratedUniqueId = node.Id,
                    JobMaterialInfo = null,
                    JobMaterialEstimateInfo = null,
                    CurrentSliceNumber = 0,
                    TotalNumberOfSlices = node == null || node.NumJobOrModelSlices == null ? 0 : (ulong)node.NumJobOrModelSlices,
                    IsArchived = false,
                    PrintResultStatus = null,
                    JobStatuses = ConstructJobStatuses(node),
                    Warnings = null,
                    JobCapabilities = null,
                    CustomDisplayableProperties = null,
                    PrinterSpecificOptions = options
                };
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }
}
