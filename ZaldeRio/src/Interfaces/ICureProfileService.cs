namespace ZaldeRio.Interfaces
{
    using ZaldeRio.Models;
    using ZaldeRio.Models.Origin;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading.Tasks;
    using ZaldeRio.Models.Origin.CureProfile;

    public interface ICureProfileService
    {
        /// <summary>
        /// Creates a new cure profile for a cure unit.
        /// </summary>
        /// <param name="cureUnitId">The cure unit id to attach to the cure profile.</param>
        /// <param name="materialId">The material id to attach to the cure profile.</param>
        /// <param name="overrides">The cure profile overrides.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns>The create cure profile response.</returns>
        Task<GenericAPIResponse<CreatedCureProfile>> CreateCureProfileAsync(string cureUnitId, string materialId, CureOverrides overrides, string accessToken);

        /// <summary>
        /// Updates an existing cure profile.
        /// </summary>
        /// <param name="id">The cure profile ID.</param>
        /// <param name="overrides">The cure profile overrides.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns>The update cure profile response.</returns>
        Task<GenericAPIResponse<UpdatedCureProfile>> UpdateCureProfileAsync(string id, CureOverrides overrides, string accessToken);

        /// <summary>
        /// Deletes the specified cure profile.
        /// </summary>
        /// <param name="id">The cure profile identifier.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns>The delete cure profile response.</returns>
        Task<GenericAPIResponse<DeletedCureProfile>> DeleteCureProfileAsync(string id, string accessToken);

        /// <summary>
        /// Gets the specified cure profiles.
        /// </summary>
        /// <param name="ids">The cure profile identifiers.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns>The cure profile( s).</returns>
        Task<GenericAPIResponse<IEnumerable<CureProfile>>> GetCureProfilesAsync(string[] ids, string accessToken);

        /// <summary>
        /// Gets the specified cure profile.
        /// </summary>
        /// <param name="id">The cure profile identifier.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns>The cure profile( s).</returns>
        Task<GenericAPIResponse<CureProfile>> GetCureProfileAsync(string id, string accessToken);
    }
}
