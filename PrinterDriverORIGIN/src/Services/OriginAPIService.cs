/*
 * Wraps the print-management service's GraphQL calls behind IOriginAPI. Each method picks a query
 * text, builds an anonymous variables object and passes both, with the stored token, to the
 * injected IQueryRunner, then unwraps the typed reply. Every call reads the one token field, which
 * stays null until UpdateToken sets it. The parameterless PrintersInfo chains two requests: it
 * first asks who owns the token, then queries that user's printer ids.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using NLog;
using PrinterDriverORIGIN.Interfaces;
using PrinterDriverORIGIN.Models;
using PrinterDriverORIGIN.Queries;

namespace PrinterDriverORIGIN.Services
{
    /// <summary>
    /// The print-management service's calls, each one GraphQL request sent with the current token.
    /// A failed request answers null (or false), as the query runner does.
    /// </summary>
    public class OriginAPIService : IOriginAPI
    {
        private readonly IQueryRunner queryRunner;
        private readonly OriginLogger logger;
        /// <summary>
        /// Read by every request and replaced whole on each UpdateToken call.
        /// </summary>
        private string token;

        public OriginAPIService(IQueryRunner queryRunner)
        {
            this.queryRunner = queryRunner;
            logger = new OriginLogger(LogManager.GetCurrentClassLogger());
        }

        public void UpdateToken(string updatedToken)
        {
            token = updatedToken;
        }

        /// <summary>
        /// A token is valid when the service answers who owns it.
        /// </summary>
        public bool IsTokenValid()
        {
            // The string check runs first, so an empty token costs no request; otherwise the
            // caller blocks on the async UserInfo through Result for a full round trip.
            return !string.IsNullOrEmpty(token) && UserInfo().Result != null;
        }

        public async Task<UserInfoModel> UserInfo()
        {
            // This query takes no variables, so null is passed; a failed request yields null here
            // too.
            var response = await queryRunner.SendQuery<UserInfoQuery>(UserQuery.me, null, token);
            return response?.UserInfo;
        }

        /// <summary>
        /// The printers listed for the token's user.
        /// </summary>
        public async Task<OriginPrinterModel[]> PrintersInfo()
        {
            var user = await UserInfo();
            // Null covers both a failed user request and a user without a printer list.
            if (user?.PrinterIds == null)
            {
                logger.Warn("No printers listed for the user");
                return null;
            }

            return await PrintersInfo(user.PrinterIds);
        }

        public Task<OriginPrinterModel[]> PrintersInfo(string printersId)
        {
            return PrintersInfo(new[] { printersId });
        }

        public async Task<OriginPrinterModel[]> PrintersInfo(string[] printersId)
        {
            var response = await queryRunner.SendQuery<PrintersData>(PrintersQuery.getPrinters, new { ids = printersId }, token);
            return response?.Printers;
        }

        /// <summary>
        /// True when the service holds a report time for the printer.
        /// </summary>
        public async Task<bool> PrinterStatusOk(string printerId)
        {
            var response = await queryRunner.SendQuery<PrintersUpdateTimeData>(PrintersQuery.getPrinterUpdateTime, new { id = printerId }, token);
            // A missing printer, a failed request and a report time of zero or below all count as
            // not ok.
            return response?.Printer != null && response.Printer.UpdatedAt > 0;
        }

        public async Task<Dictionary<string, OriginPrinterSlimModel>> GetPrintersStatuses(string[] printerIds)
        {
            var response = await queryRunner.SendQuery<PrintersSlimData>(PrintersQuery.getPrintersStatuses, new { ids = printerIds }, token);
            // A failed request gives an empty dictionary rather than null; ToDictionary keys each
            // printer by Id and throws if the reply lists an id twice.
            return (response?.Printers ?? new OriginPrinterSlimModel[0]).ToDictionary(printer => printer.Id);
        }

        public Task<OriginPrinterHistory> GetPrinterHistory(string printerId, int maxHistory)
        {
            return queryRunner.SendQuery<OriginPrinterHistory>(PrintersQuery.getPrinterHistory, new { printerId, first = maxHistory }, token);
        }

        public Task<JobData> CreateJob(CreateJobModel model)
        {
            // invertY and scaleToFit are always sent as false; only material, model, printers, Z
            // resolution, Z compensation and tray come from the model.
            var variables = new
            {
                invertY = false,
                materialId = model.MaterialId,
                modelId = model.ModelId,
                printerIds = model.PrinterIds,
                scaleToFit = false,
                zResolution = model.ZResolution,
                slicerZCompensation = model.SlicerZCompensation,
                tray = model.TrayType
            };
            return queryRunner.SendQuery<JobData>(JobsQuery.createJobQuery, variables, token);
        }

        public Task<JobsData> GetJobs(string printerId, int maxJobs)
        {
            return queryRunner.SendQuery<JobsData>(JobsQuery.getJobs, new { id = printerId, jobsPageFirst = maxJobs }, token);
        }

        public async Task<bool> DeleteJob(string printerId, string jobId)
        {
            var response = await queryRunner.SendQuery<JObject>(JobsQuery.deleteJob, new { id = printerId, jobId }, token);
            // The reply is read as a raw JObject: success means it held a deletePrinterJob object
            // with an id, so a null reply, a missing key or a non-object value all give false.
            return (response?["deletePrinterJob"] as JObject)?["id"] != null;
        }

        public async Task<bool> BumpPrintJob(string id, string jobId)
        {
            var response = await queryRunner.SendQuery<JObject>(JobsQuery.BumpJob, new { id, jobId }, token);
            // Same rule as DeleteJob, checked on the bumpPrinterJob key.
            return (response?["bumpPrinterJob"] as JObject)?["id"] != null;
        }
    }
}
