/*
 * Synchronous Valmemex material store: list materials, optionally by ids and a predicate; bulk
 * create; update one; bulk delete; set a default; and find one by id.
 */
using ZaldeRio.Models;
using ZaldeRio.Models.VALMEMEX;
using System;

namespace ZaldeRio.Interfaces.VALMEMEX
{
    public interface IValmemexMaterialService
    {
        GenericAPIResponse<GetMaterialsFullResponse> GetMaterials(string[] materialIds = null, Predicate<MaterialFull> filter = null);
        GenericAPIResponse<GetMaterialsResponse> CreateMaterials(CreateMaterials materialsData);
        GenericAPIResponse<GetMaterialResponse> UpdateMaterial(ValmemexMaterial material);
        /// <summary>
        /// includeLinked defaults to true, userIdentifier to null and issuer to Unknown.
        /// </summary>
        GenericAPIResponse<GetMaterialsResponse> DeleteMaterials(string[] materialIds, bool includeLinked = true, string userIdentifier = null, ConnectivityIssuer issuer = ConnectivityIssuer.Unknown);
        GenericAPIResponse<bool> SetAsDefault(string id);
        ValmemexMaterial FindMaterialById(string id);
    }
}
