/*
 * Declares an asynchronous material CSV download, authorized by an access token, reporting success
 * as a wrapped bool.
 */
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using System.Threading.Tasks;

namespace ZaldeRio.Interfaces
{
    public interface IDownloadService
    {
        Task<GenericAPIResponse<bool>> DownloadMaterialCsv(DownloadMaterialCsvRequest downloadData, string accessToken);
    }
}
