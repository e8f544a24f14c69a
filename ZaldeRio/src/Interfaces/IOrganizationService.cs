/*
 * Fetches one organization by id asynchronously, using an access token, wrapped in
 * GenericAPIResponse.
 */
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using System.Threading.Tasks;

namespace ZaldeRio.Interfaces
{
    public interface IOrganizationService
    {
        Task<GenericAPIResponse<OriginOrganization>> GetAsync(string organizationId, string accessToken);
    }
}
