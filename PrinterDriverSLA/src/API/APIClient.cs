using System;
using System.Collections.Generic;
using System.Linq;
using NeoApiHelper.API1;
using NeoApiHelper.NeoClient_Api1;
using NLog;
using PrinterService;

namespace PrinterDriverSLA.API
{
    /// <summary>
    /// Class for accessing the Brisavia SLA printer API using the Neo API Helper.
    /// </summary>
    public class APIClient : IAPIClient
    {
        private readonly string _printerIpAddress;
        private readonly NeoClient_Api1 _neoClient;
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Creates a client for accessing the Brisavia SLA printer API.
        /// </summary>
        /// <param name="ipAddress">IP Address of the printer</param>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="FormatException"></exception>
        public APIClient(string ipAddress)
        {
            // Rejects null, empty and whitespace addresses before the URL is built.
            if (string.IsNullOrWhiteSpace(ipAddress))
            {
                throw new ArgumentException($"'{nameof(ipAddress)}' cannot be null or whitespace.", nameof(ipAddress));
            }
            var validUrl = IpToValidUrl(ipAddress);
            _neoClient = new NeoClient_Api1(validUrl);
            _printerIpAddress = ipAddress;
        }

        /// <summary>
        /// Gets the current job from the neo API
        /// </summary>
        /// <exception cref="Exception"> Neo API exceptions</exception>
        /// <returns> </returns>
        public PrintJob GetCurrentJob()
        {
            try
            {
                // Exceptions from the Neo client are logged and turned into null, so callers never
                // see them.
                var currentJob = _neoClient.GetCurrentJob();
                if (currentJob == null)
                {
                    _logger.Error("Failed to get current job. Printer IP: " + _printerIpAddress);
                    return null;
                }
                return SLAMapper.ToCurrentJob(currentJob);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to get current job from Neo API. Printer IP Address: " + _printerIpAddress);
            }

            return null;
        }

        /// <summary>
        /// Gets a list of jobs from the neo API
        /// </summary>
        /// <exception cref="Exception"> Neo API exceptions</exception>
        /// <returns> List of jobs</returns>
        public List<PrintJob> GetHistory(int maxJobCount)
        {
            // Starts with an empty list so that a failure or a null reply returns no jobs instead
            // of null.
            List<PrintJob> jobs = new List<PrintJob>();
            try
            {
                var jobList = _neoClient.GetJobList(maxJobCount);
                if (jobList != null)
                {
                    jobs = SLAMapper.ToPrintJobs(jobList.List);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to fetch Job List from Neo API. Printer IP Address: " + _printerIpAddress);
            }
            return jobs;
        }

        /// <summary>
        /// Gets the ip address
        /// </summary>
        /// <returns>IP Address of the printer</returns>
        public string GetIpAddress()
        {
            return _printerIpAddress;
        }

        /// <summary>
        /// Gets a queue of jobs from the neo API
        /// </summary>
        /// <exception cref="Exception">Neo API Exceptions</exception>
        /// <returns> List of Jobs</returns>
        public List<PrintJob> GetQueue()
        {
            List<PrintJob> jobQueue = new List<PrintJob>();
            try
            {
                // The queue size comes from driver settings, unlike history, where the caller
                // passes the count.
                var jobs = _neoClient.GetJobQueue(SLADriverSettings.MaxJobsCount);
                if (jobs != null)
                {
                    jobQueue = SLAMapper.ToPrintJobs(jobs.List);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to fetch Job Queue from Neo API. Printer IP Address: " + _printerIpAddress);
            }
            return jobQueue;
        }

        /// <summary>
        /// Gets the printer information from the neo API
        /// </summary>
        /// <exception cref="Exception">Neo API Exceptions</exception>
        /// <returns>Printer Information (Model, Name, Serial Number...)</returns>
        public SLAPrinterInfo GetPrinterInfo()
        {
            try
            {
                var neoInformation = _neoClient.GetNeoInformation();
                if (neoInformation == null)
                {
                    _logger.Error("Failed to get printer info. Printer IP: " + _printerIpAddress);
                    return null;
                }
                // Accessing BuildLimits throws if it is null, which the catch below turns into a
                // null result.
                return new SLAPrinterInfo
                {
                    ApiVersion = neoInformation.ApiVersion,
                    SerialNumber = neoInformation.SerialNumber,
                    Model = "Brisavia " + neoInformation.ModelName,
                    Name = string.IsNullOrWhiteSpace(neoInformation.NeoName) ? "Unknown SL printer" : neoInformation.NeoName,
                    IpAddress = GetIpAddress(),
                    FirmwareVersion = neoInformation.TitaniumVersion,
                    BuildLimitX = neoInformation.BuildLimits.X,
                    BuildLimitY = neoInformation.BuildLimits.Y,
                    BuildLimitZ = neoInformation.BuildLimits.Z
                };
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to get printer info from Neo API. Printer IP Address: " + _printerIpAddress);
            }

            return null;
        }

        /// <summary>
        /// Gets printer's status
        /// </summary>
        /// <exception cref="Exception">Neo API Exceptions</exception>
        /// <returns>Printer Status</returns>
        public PrinterStatus GetPrinterStatus()
        {
            // Any returned job is mapped, but only one under 100% progress is exposed as the
            // current job, so a finished job reads as no job.
            PrintJob job = null;

            try
            {
                var printerStatus = _neoClient.GetNeoStatus();
                if (printerStatus == null)
                {
                    _logger.Error("Failed to get printer status from Neo API. Printer IP Address: " + _printerIpAddress);
                    return null;
                }
                // Two separate requests, so the status and the job may come from slightly
                // different moments.
                var buildStatus = _neoClient.GetCurrentJob();
                if (buildStatus != null)
                {
                    job = SLAMapper.ToCurrentJob(buildStatus);
                }
                return new PrinterStatus
                {
                    State = SLAMapper.ToPrinterStringSate(printerStatus.Activity),
                    DetailedStatus = printerStatus.ActivityDetail,
                    GenericState = SLAMapper.ToPrinterStatus(printerStatus, buildStatus),
                    CurrentPrintJob = job != null && job.Progress < 100d ? job : null,
                    SystemTime = 0,
                    Warnings = SLAMapper.ToWarnings(printerStatus.Categories)
                };
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to get printer status from Neo API. Printer IP Address: " + _printerIpAddress);
            }

            return null;
        }

        /// <summary>
        /// Verifies that the printer is alive.
        /// </summary>
        /// <exception cref="Exception">Neo API Exceptions</exception>
        /// <returns>True if the printer is alive, false otherwise</returns>
        public bool IsAlive()
        {
            try
            {
                var neoStatus = _neoClient.GetNeoStatus();
                // A null status counts as not alive.
                return neoStatus?.IsOkay ?? false;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to get printer status from Neo API. Printer IP Address: " + _printerIpAddress);
            }
            return false;
        }

        /// <summary>
        /// Prefixes the given IP address with http:// and validates if it's a valid URL.
        /// </summary>
        /// <param name="ipAddress">IP Address</param>
        /// <returns></returns>
        private string IpToValidUrl(string ipAddress)
        {
            string url = $"http://{ipAddress}";
            if (Uri.TryCreate(url, UriKind.Absolute, out var validatedUri))
            {
                _logger.Info($"Initialized SLA Printer API Client with valid URL: {validatedUri}");
                return url;
            }

            throw new FormatException("Failed to initialize SLA Printer API Client with invalid ip address format - " + ipAddress);
        }
    }
}
