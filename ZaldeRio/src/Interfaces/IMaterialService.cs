/*
 * Asynchronous material operations, each returning a result wrapped in GenericAPIResponse. Create,
 * update, copy, layer-override update and clear, share, name check and delete each take a request
 * model or id, plus an access token, and return a matching result model.
 */
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeRio.Interfaces
{
    public interface IMaterialService
    {
        Task<GenericAPIResponse<CreatedMaterial>> CreateMaterialAsync(CreateMaterial material, string accessToken);

        Task<GenericAPIResponse<UpdatedMaterial>> UpdateMaterialAsync(UpdateMaterial material, string accessToken);

        Task<GenericAPIResponse<CopiedMaterial>> CopyMaterialAsync(CopyMaterial material, string accessToken);

        /// <summary>
        /// Takes a collection of ids and returns a collection of materials in one wrapped response.
        /// </summary>
        Task<GenericAPIResponse<IEnumerable<Material>>> GetAsync(string accessToken, IEnumerable<string> materialIds);

        Task<GenericAPIResponse<UpdatedMaterialOverrides>> UpdateMaterialOverridesAsync(MaterialLayerOverrides material, string accessToken);

        Task<GenericAPIResponse<ClearedMaterialOverrides>> ClearMaterialOverridesAsync(MaterialLayerOverrides material, string accessToken);

        Task<GenericAPIResponse<OriginMateralShares>> GetSharesAsync(string id, string accessToken);

        /// <summary>
        /// excludeMaterialId is optional and defaults to null.
        /// </summary>
        Task<GenericAPIResponse<MaterialNameDataResponse>> IsMaterialNameUnique(string accessToken, string name, string excludeMaterialId = null);

        Task<GenericAPIResponse<ShareMaterial>> ShareAsync(ShareMaterial model, string accessToken);

        Task<GenericAPIResponse<bool>> DeleteAsync(string id, string accessToken);

        /// <summary>
        /// The only synchronous member, and the only one that takes no access token.
        /// </summary>
        GenericAPIResponse<bool> SetAsDefault(string id);
    }
}
