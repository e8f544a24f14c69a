/*
 * Reads a printer by id and updates a printer asynchronously, each call authorized by an access
 * token and wrapped in GenericAPIResponse.
 */
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using System.Threading.Tasks;

namespace ZaldeRio.Interfaces
{
    public interface IPrinterService
    {
        Task<GenericAPIResponse<UpdatedPrinter>> UpdatePrinterAsync(UpdatePrinter printer, string accessToken);

        Task<GenericAPIResponse<Printer>> GetAsync(string id, string accessToken);
    }
}
