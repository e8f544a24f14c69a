/*
 * Declares async collection operations for models and materials; each one takes the caller's
 * access token and returns its result inside a GenericAPIResponse.
 */
namespace ZaldeRio.Interfaces
{
    using ZaldeRio.Models;
    using ZaldeRio.Models.Origin;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading.Tasks;

    public interface ICollectionService
    {
        Task<GenericAPIResponse<Collection>> GetDefualtModelCollectionAsync(IEnumerable<string> modelCollectionIds, string accessToken);

        /// <summary>
        /// Takes an OriginCollectionType along with the IDs and returns the matching collections as
        /// one enumerable inside the wrapper.
        /// </summary>
        Task<GenericAPIResponse<IEnumerable<Collection>>> GetCollectionsAsync(IEnumerable<string> modelCollectionIds, OriginCollectionType type, string accessToken);

        /// <summary>
        /// Move model to collection
        /// </summary>
        /// <param name="id">- MaterialId or ModelId</param>
        Task<GenericAPIResponse<MoveToCollectionResponse>> MoveToCollection(string id, string oldCollectionId, string newCollectionId, string contents, string accessToken);

        Task<GenericAPIResponse<Collection>> CreateAsync(CreateCollection model, string accessToken);

        /// <summary>
        /// The bool payload is separate from the wrapper's own success flag, so callers can check
        /// each one on its own.
        /// </summary>
        Task<GenericAPIResponse<bool>> DeleteAsync(DeleteCollection model, string accessToken);
    }
}
