/*
 * Material create, update, copy, fetch, share, name-uniqueness, delete and layer-override calls
 * are sent as GraphQL requests through the injected query runner with the caller's access token.
 * Each result is mapped into a GenericAPIResponse. Every async method returns a Failed response
 * for a blank token before any request is sent, and most also do so for a null payload. The
 * user-assets database service holds the default material id: SetAsDefault writes it under the P3
 * issuer and Material default type, and GetAsync reads that same key to flag the matching material
 * in its results.
 */
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using ZaldeRio.Queries;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldeRio.Interfaces;
using Common.Shared;
using ZaldeRio.DAL;

namespace ZaldeRio.Services
{
    public class MaterialService : IMaterialService
    {
        private readonly IQueryRunner _graphqlService;
        private readonly IOriginUserService _userService;
        /// <summary>
        /// Stores the default material id; it is written in SetAsDefault and read in GetAsync.
        /// </summary>
        private readonly IUserAssetsDBService _dbService;

        public MaterialService(IUserAssetsDBService dbService, IQueryRunner graphqlQueryService, IOriginUserService userService)
        {
            this._graphqlService = graphqlQueryService ?? throw new ArgumentNullException(nameof(IQueryRunner));
            this._userService = userService ?? throw new ArgumentNullException(nameof(IOriginUserService));
            this._dbService = dbService ?? throw new ArgumentNullException(nameof(dbService));
        }

        /// <summary>
        /// Sends the material object itself as the query variables. A failure puts the runner's
        /// Errors into the message, and a success returns only the CreatedMaterial part of the
        /// payload.
        /// </summary>
        public async Task<GenericAPIResponse<CreatedMaterial>> CreateMaterialAsync(CreateMaterial material, string accessToken)
        {
            if (string.IsNullOrWhiteSpace(accessToken) || material == null)
            {
                return GenericAPIResponse<CreatedMaterial>.Failed("CreateMaterialAsync has mandatory arguments: material, accessToken");
            }

            var response = await _graphqlService.SendQueryAsync<CreateMaterialResponse>(MaterialQueries.Create, material, accessToken);
            if (!response.IsSuccess)
            {
                return GenericAPIResponse<CreatedMaterial>.Failed($"MaterialService failed at CreateMaterial. Ex: {response.Errors}");
            }

            return GenericAPIResponse<CreatedMaterial>.Success(response.Data.CreatedMaterial);
        }

        /// <summary>
        /// Follows the same flow as CreateMaterialAsync, but uses the Update query and returns the
        /// UpdatedMaterial part of the payload.
        /// </summary>
        public async Task<GenericAPIResponse<UpdatedMaterial>> UpdateMaterialAsync(UpdateMaterial material, string accessToken)
        {
            if (string.IsNullOrWhiteSpace(accessToken) || material == null)
            {
                return GenericAPIResponse<UpdatedMaterial>.Failed("UpdateMaterialAsync has mandatory arguments: material, accessToken");
            }

            var response = await _graphqlService.SendQueryAsync<UpdateMaterialResponse>(MaterialQueries.Update, material, accessToken);
            if (response.IsSuccess == false)
            {
                return GenericAPIResponse<UpdatedMaterial>.Failed($"MaterialService failed at UpdateMaterial. Ex: {response.Errors}");
            }

            return GenericAPIResponse<UpdatedMaterial>.Success(response.Data.UpdatedMaterial);
        }

        public async Task<GenericAPIResponse<CopiedMaterial>> CopyMaterialAsync(CopyMaterial material, string accessToken)
        {
            if (string.IsNullOrWhiteSpace(accessToken) || material == null)
            {
                return GenericAPIResponse<CopiedMaterial>.Failed("CopyMaterialAsync has mandatory arguments: material, accessToken");
            }

            // The mutation declares $id and $newMaterialName as non-null variables, so the
            // serialized CopyMaterial object passed below has to supply both.
            var query = @"
          mutation CopyMaterial($id: ID!, $newMaterialName: String!) {
            copyMaterial(id: $id, newMaterialName: $newMaterialName) {
              id
              manufacturer
              name
              ownerId
              collectionId
              zResolutionMax
              zResolutionMin
              slicerZCompensation
              hasLayerOverrides
              modifiedAt
              published
            }
          }";
            var response = await _graphqlService.SendQueryAsync<CopyMaterialResponse>(query, material, accessToken);
            if (!response.IsSuccess)
            {
                // Unlike create and update, this failure carries the MaterialCopyFailed error
                // code, so callers can tell a failed copy apart by code and not only by message.
                return GenericAPIResponse<CopiedMaterial>.Failed($"MaterialService failed at CopyMaterialAsync. Ex: {response.Errors}", GenericAPIResponse<CopiedMaterial>.ErrorCodes.MaterialCopyFailed);
            }

            return GenericAPIResponse<CopiedMaterial>.Success(response.Data.CopiedMaterial);
        }

        /// <summary>
        /// Only the token is validated here; materialIds is passed unchecked as the ids variable.
        /// </summary>
        public async Task<GenericAPIResponse<IEnumerable<Material>>> GetAsync(string accessToken, IEnumerable<string> materialIds)
        {
            if (string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<IEnumerable<Material>>.Failed("GetAsync has mandatory arguments: accessToken");
            }

            var response = await _graphqlService.SendQueryAsync<GetMaterialsResponse>(MaterialQueries.Get, new { ids = materialIds }, accessToken);
            // The null-conditional comparison treats a null response as a failure, which is why
            // the failure message also reads Errors through response?.
            if (response?.IsSuccess == true)
            {
                // The stored default is read once per call, not once per material, and only after
                // a successful query.
                var defaultMaterialId = _dbService.GetDefault(ConnectivityIssuer.P3, DefaultType.Material);

                // Every returned material's IsDefault is overwritten by comparing its Id with the
                // stored default. For example, with stored default "m2" and materials m1 and m2,
                // m1 gets false and m2 gets true.
                response.Data.Materials.SafeForEach(material => material.IsDefault = material.Id == defaultMaterialId);
                return GenericAPIResponse<IEnumerable<Material>>.Success(response.Data.Materials);
            }

            return GenericAPIResponse<IEnumerable<Material>>.Failed($"GetAsync failed at MaterialQueries Ex: {response?.Errors}");
        }

        /// <summary>
        /// A failed query returns Failed; otherwise the result is Success with whatever
        /// MaterialShare holds.
        /// </summary>
        public async Task<GenericAPIResponse<OriginMateralShares>> GetSharesAsync(string id, string accessToken)
        {
            if (string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<OriginMateralShares>.Failed("GetMaterialSharesAsync has mandatory arguments: accessToken");
            }

            // Selects the material's id and the id and name of each user it is shared with; new {
            // id } below fills the $id variable.
            var query = @"
              query Material($id: ID!) {
                material(id: $id) {
                  id
                  users {
                    id
                    name
                  }
                }
              }";
            var response = await _graphqlService.SendQueryAsync<GetMaterialSharesResponse>(query, new { id }, accessToken);
            // response.Data is only read after a successful query.
            if (!response.IsSuccess)
            {
                return GenericAPIResponse<OriginMateralShares>.Failed($"MaterialService failed at GetSharesAsync. Ex: {response.Errors}");
            }

            return GenericAPIResponse<OriginMateralShares>.Success(response.Data.MaterialShare);
        }

        /// <summary>
        /// The model is not null-checked. Success is returned whatever the query result: the
        /// payload is response.Data?.MaterialShare, which is null when Data is null.
        /// </summary>
        public async Task<GenericAPIResponse<ShareMaterial>> ShareAsync(ShareMaterial model, string accessToken)
        {
            if (string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<ShareMaterial>.Failed("ShareMaterialAsync has mandatory arguments: accessToken");
            }

            var query = @"
                    mutation ShareMaterial($id: ID!, $userIds: [ID!]!) {
                      shareMaterial(id: $id, userIds: $userIds) {
                        id
                        userIds
                      }
                    }
                  ";

            var response = await _graphqlService.SendQueryAsync<ShareMaterialResponse>(query, model, accessToken);

            return GenericAPIResponse<ShareMaterial>.Success(response.Data?.MaterialShare);
        }


        /// <summary>
        /// The result is always Success wrapping response.Data as returned, so the caller has to
        /// read the uniqueness answer from the payload.
        /// </summary>
        public async Task<GenericAPIResponse<MaterialNameDataResponse>> IsMaterialNameUnique(string accessToken, string name, string excludeMaterialId = null)
        {
            if (string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<MaterialNameDataResponse>.Failed("IsMaterialNameUniqueAsync has mandatory arguments: accessToken");
            }

            GenericAPIResponse<MaterialNameDataResponse> response;
            // Both branches send the same query text; only the variables differ. When
            // excludeMaterialId is null, the anonymous object carries only name, so the nullable
            // $excludeMaterialId is left unset.
            if (excludeMaterialId == null)
            {
                response = await _graphqlService.SendQueryAsync<MaterialNameDataResponse>(
           @"
              query isMaterialNameUnique($name: String!, $excludeMaterialId: ID) {
                isMaterialNameUnique(name: $name, excludeMaterialId: $excludeMaterialId)
              }
			", new { name }, accessToken);
            }
            else
                response = await _graphqlService.SendQueryAsync<MaterialNameDataResponse>(
          @"
              query isMaterialNameUnique($name: String!, $excludeMaterialId: ID) {
                isMaterialNameUnique(name: $name, excludeMaterialId: $excludeMaterialId)
              }
			", new { name, excludeMaterialId }, accessToken);

            return GenericAPIResponse<MaterialNameDataResponse>.Success(response.Data);
        }

        public async Task<GenericAPIResponse<bool>> DeleteAsync(string id, string accessToken)
        {
            if (string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<bool>.Failed("DeleteAsync has mandatory arguments: accessToken");
            }

            var query = @"
                  mutation DeleteMaterial($id: ID!) {
                    deleteMaterial(id: $id) {
                      id
                    }
                  }";
            // The selected id is requested but never read; only the success flag is used.
            var response = await _graphqlService.SendQueryAsync<DeleteMaterialResponse>(query, new { id }, accessToken);

            // Outer status is Success whenever the token is present, and the payload bool carries
            // the mutation outcome. For example, a failed delete yields Success(false).
            return GenericAPIResponse<bool>.Success(response.IsSuccess);
        }

        public async Task<GenericAPIResponse<UpdatedMaterialOverrides>> UpdateMaterialOverridesAsync(MaterialLayerOverrides material, string accessToken)
        {
            if (string.IsNullOrWhiteSpace(accessToken) || material == null)
            {
                return GenericAPIResponse<UpdatedMaterialOverrides>.Failed("UpdateMaterialOverridesAsync has mandatory arguments: material, accessToken");
            }

            // Uses the shared UpdateLayerOverrides query with the material object as the
            // variables.
            var response = await _graphqlService.SendQueryAsync<UpdateLayerOverridesResponse>(MaterialQueries.UpdateLayerOverrides, material, accessToken);
            if (!response.IsSuccess)
            {
                // Unlike the other methods, the runner's own error message and error code are
                // passed through unchanged.
                return GenericAPIResponse<UpdatedMaterialOverrides>.Failed(response.Errors.Message, response.Errors.ErrorCode);
            }

            return GenericAPIResponse<UpdatedMaterialOverrides>.Success(response.Data.UpdatedMaterialLayerOverrides);
        }

        public async Task<GenericAPIResponse<ClearedMaterialOverrides>> ClearMaterialOverridesAsync(MaterialLayerOverrides material, string accessToken)
        {
            if (string.IsNullOrWhiteSpace(accessToken) || material == null)
            {
                return GenericAPIResponse<ClearedMaterialOverrides>.Failed("ClearMaterialOverridesAsync has mandatory arguments: material, accessToken");
            }

            // Only $id is declared, so the serialized MaterialLayerOverrides object has to supply
            // an id.
            var query = @"
          mutation DeleteMaterialLayerOverrides($id: ID!) {
              deleteMaterialLayerOverrides(id: $id) {
                id
              }
          }";
            var response = await this._graphqlService.SendQueryAsync<ClearMaterialOverridesResponse>(query, material, accessToken);
            if (!response.IsSuccess)
            {
                // Failure uses a fixed message with the UnableToClearMaterialOverride code; the
                // runner's errors are not included.
                return GenericAPIResponse<ClearedMaterialOverrides>.Failed("Unable to clear material layer overrides.", GenericAPIResponse<ClearedMaterialOverrides>.ErrorCodes.UnableToClearMaterialOverride);
            }

            return GenericAPIResponse<ClearedMaterialOverrides>.Success(response.Data.ClearedMaterialOverrides);
        }

        /// <summary>
        /// Synchronous and local: it only rejects a blank id and does not check that the material
        /// exists. Calling it replaces any previously stored default for the P3/Material key.
        /// </summary>
        public GenericAPIResponse<bool> SetAsDefault(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return GenericAPIResponse<bool>.Failed("No material Id passed");
            }

            _dbService.SetDefault(ConnectivityIssuer.P3, DefaultType.Material, id);

            return GenericAPIResponse<bool>.Success(true);
        }
    }
}
