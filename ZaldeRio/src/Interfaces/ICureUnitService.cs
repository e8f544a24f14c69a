namespace ZaldeRio.Interfaces
{
    using ZaldeRio.Models;
    using ZaldeRio.Models.Origin;
    using ZaldeRio.Models.Origin.CureUnit;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading.Tasks;

    public interface ICureUnitService
    {
        /// <summary>
        /// Creates a new cure unit for the current user.
        /// </summary>
        /// <param name="name">The cure unit name.</param>
        /// <param name="published">A value indicating whether the cure unit is published or not.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns>The created cure unit ID.</returns>
        Task<GenericAPIResponse<CreatedCureUnit>> CreateCureUnitAsync(string name, bool published, string accessToken);

        /// <summary>
        /// Gets the cure unit with the specified identifier.
        /// </summary>
        /// <param name="id">The cure unit identifier.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns>The cure unit.</returns>
        Task<GenericAPIResponse<CureUnit>> GetCureUnitAsync(string id, string accessToken);

        /// <summary>
        /// Gets the cure units with the specified identifiers.
        /// </summary>
        /// <param name="ids">The cure unit identifiers.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns>The cure unit( s).</returns>
        Task<GenericAPIResponse<IEnumerable<CureUnit>>> GetCureUnitsAsync(string[] ids, string accessToken);

        /// <summary>
        /// Gets the cure units associated with the current user.
        /// </summary>
        /// <param name="accessToken">The access token.</param>
        /// <returns>The cure unit( s).</returns>
        Task<GenericAPIResponse<IEnumerable<CureUnit>>> GetUserCureUnitsAsync(string accessToken);

        /// <summary>
        /// Updates an existing cure unit.
        /// </summary>
        /// <param name="id">The cure unit identifier.</param>
        /// <param name="name">The cure unit name.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns>The updated cure unit response.</returns>
        Task<GenericAPIResponse<UpdatedCureUnit>> UpdateCureUnitAsync(string id, string name, string accessToken);

        /// <summary>
        /// Deletes an existing cure unit.
        /// </summary>
        /// <param name="id">The cure unit identifier.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns>The delete cure unit response.</returns>
        Task<GenericAPIResponse<DeletedCureUnit>> DeleteCureUnitAsync(string id, string accessToken);

        GenericAPIResponse<bool> SetAsDefaultCureUnit(string id);
    }
}
