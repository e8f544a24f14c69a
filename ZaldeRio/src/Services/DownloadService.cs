using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Common.LoggerWrapper;
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;

namespace ZaldeRio.Services
{
    /// <summary>
    /// Downloads material CSVs from the P3 download endpoint straight to a caller-given path.
    /// </summary>
    class DownloadService : IDownloadService
    {
        private readonly IQueryRunner _graphqlService;
        private readonly IEnvironmentService _environmentService;

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadService"/> class.
        /// </summary>
        /// <param name="graphqlQueryService"></param>
        public DownloadService(IQueryRunner graphqlQueryService, IEnvironmentService environmentService)
        {
            _graphqlService = graphqlQueryService ?? throw new ArgumentNullException("graphqlQueryService");
            _environmentService = environmentService ?? throw new ArgumentNullException("environmentService");
        }

        /// <summary>
        /// Checks either file is opened by other process or not.
        /// </summary>
        /// <param name="filePath">Target file path.</param>
        /// <returns>True if file is locked.</returns>
        private bool IsFileLocked(string filePath)
        {
            // Opening with FileShare.None fails while any other handle is open, which is how a
            // lock is detected.
            try
            {
                using (var file = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    file.Close();
                }
            }
            catch (IOException e) when ((e.HResult & 0x0000FFFF) == 32)  // ERROR_SHARING_VIOLATION
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Download the CSV for the material, and place the CSV in the path provided.
        /// </summary>
        /// <param name="downloadData"></param>
        /// <returns></returns>
        public async Task<GenericAPIResponse<bool>> DownloadMaterialCsv(DownloadMaterialCsvRequest downloadData, string accessToken)
        {
            if (string.IsNullOrWhiteSpace(accessToken) || downloadData == null)
            {
                return GenericAPIResponse<bool>.Failed("DownloadMaterialCsv has mandatory arguments: " +
                                                       "downloadData, accessToken");
            }

            // The lock check runs before the request so that an open file gives error code 1
            // instead of a failed download. A missing file skips the check because FileMode.Create
            // will make it.
            if (File.Exists(downloadData.FilePath) && IsFileLocked(downloadData.FilePath))
            {
                return GenericAPIResponse<bool>.Failed("Unable to open file: it is opened by another process.", Common.OriginConsts.OriginApiErrors.FileOpenedByAnotherProcess);
            }

            try
            {
                // The URL is the configured base, a slash, then the material id; e.g. base
                // ".../csv" and id "42" give ".../csv/42". GetEnvironmentModel throws when P3 is
                // not configured, and that lands in the catch below.
                var downloadCsvUrl = _environmentService.GetEnvironmentModel(ConnectivityIssuer.P3).DownloadCsvUrl + "/" +
                                     downloadData.MaterialId;
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer",
                        accessToken);
                    // An error status throws before the file is opened, so an error body is never
                    // written to the file as if it were the CSV.
                    using (var response = await httpClient.PostAsync(downloadCsvUrl, null))
                    using (var stream = await response.EnsureSuccessStatusCode().Content.ReadAsStreamAsync())
                    using (var fileStream = new FileStream(downloadData.FilePath, FileMode.Create,
                        FileAccess.Write))
                    {
                        await stream.CopyToAsync(fileStream);
                    }
                    Logger.Instance.Debug($"Download successful, file saved to {downloadData.FilePath}");
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error($"Unable to download file: {ex}");
                // Every download or write failure is reported with error code 15; the details go
                // to the log only.
                return GenericAPIResponse<bool>.Failed("Unable to download file from server", Common.OriginConsts.OriginApiErrors.UnableToDownloadCsvFile);
            }

            return GenericAPIResponse<bool>.Success(true);
        }
    }
}
