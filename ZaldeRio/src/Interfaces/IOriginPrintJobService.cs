/*
 * Asynchronous print job calls: apply a material override to a job, read a job, fetch a job report
 * and estimate print time.
 */
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using System;
using System.Threading.Tasks;

namespace ZaldeRio.Interfaces
{
    public interface IOriginPrintJobService
    {
        Task<GenericAPIResponse<Object>> UpdatePrintJob(string accessToken, string printJobId, MaterialOverride spec);
        Task<GenericAPIResponse<Job>> GetJob(string accessToken, string jobid);

        /// <summary>
        /// Takes a target filePath but returns only a wrapped bool, so the report content itself is
        /// not handed back.
        /// </summary>
        Task<GenericAPIResponse<bool>> GetPrintJobReport(string accessToken, string printid, string filePath);

        Task<GenericAPIResponse<EstimateJobPrintTime>> GetPrintEstimationAsync(EstimateJobPrintTimeRequest printData, string accessToken);
    }
}
