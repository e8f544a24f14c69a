/*
 * Fetches a collection of trays in one asynchronous call, authorized by an access token.
 */
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeRio.Interfaces
{
    public interface IOriginTrayService
    {
        Task<GenericAPIResponse<IEnumerable<OriginTray>>> GetAllAsync(string accessToken);
    }
}
