/*
 * Reads a user profile by token and logs in by email and password; the results are not wrapped in
 * GenericAPIResponse.
 */
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using System.Threading.Tasks;

namespace ZaldeRio.Interfaces
{
    public interface IOriginUserService
    {
        Task<UserProfile> GetUserProfileAsync(string accessToken);

        Task<string> LoginToLocalCloudAsync(string email, string password);
    }
}
