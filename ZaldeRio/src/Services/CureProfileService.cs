/*
 * Provides create, read, update and delete calls for cure profiles over the GraphQL runner. Each
 * method first checks its required arguments and returns a Failed response without any network
 * call when one is blank or null. It then sends the matching CureProfileQueries text with an
 * anonymous variables object and unwraps the single typed field from the response data. Failure
 * messages combine the class name, the operation and both the Errors value and its Message.
 */
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using ZaldeRio.Models.Origin.CureProfile;
using ZaldeRio.Queries;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldeRio.Services
{
    public class CureProfileService : ICureProfileService
    {
        private readonly IQueryRunner _graphqlService;

        public CureProfileService(IQueryRunner graphqlService)
        {
            _graphqlService = graphqlService ?? throw new ArgumentNullException(nameof(IQueryRunner));
        }

        public async Task<GenericAPIResponse<CreatedCureProfile>> CreateCureProfileAsync(string cureUnitId, string materialId, CureOverrides overrides, string accessToken)
        {
            // Overrides is not required on creation, unlike UpdateCureProfileAsync, so a null
            // value is passed through as a variable.
            if (string.IsNullOrWhiteSpace(cureUnitId) || string.IsNullOrWhiteSpace(materialId) || string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<CreatedCureProfile>.Failed($"CreatedCureProfileAsync has mandatory arguments: {nameof(cureUnitId)}, {nameof(materialId)}, {nameof(accessToken)}.");
            }

            // Property names of the anonymous object must match the variable names declared in
            // CureProfileQueries.Create.
            var response = await _graphqlService.SendQueryAsync<CureProfileCreationResponse>(CureProfileQueries.Create, new { cureUnitId, materialId, overrides }, accessToken);
            if (!response.IsSuccess)
            {
                // The message embeds both the Errors object and its Message, giving the caller the
                // server detail without needing the raw response.
                return GenericAPIResponse<CreatedCureProfile>.Failed($"{nameof(CureProfileService)} failed at creating a cure-profile: {response.Errors}—{response.Errors.Message}.");
            }
            return GenericAPIResponse<CreatedCureProfile>.Success(response.Data.CreatedCureProfile);
        }

        public async Task<GenericAPIResponse<DeletedCureProfile>> DeleteCureProfileAsync(string id, string accessToken)
        {
            if (string.IsNullOrWhiteSpace(id) || string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<DeletedCureProfile>.Failed($"{nameof(DeleteCureProfileAsync)} has mandatory arguments: {nameof(id)}, {nameof(accessToken)}.");
            }

            var response = await _graphqlService.SendQueryAsync<CureProfileDeletionResponse>(CureProfileQueries.Delete, new { id }, accessToken);
            if (!response.IsSuccess)
            {
                return GenericAPIResponse<DeletedCureProfile>.Failed($"{nameof(CureProfileService)} failed at deleting a cure-profile: {response.Errors}—{response.Errors.Message}.");
            }
            return GenericAPIResponse<DeletedCureProfile>.Success(response.Data.DeletedCureProfile);
        }

        public async Task<GenericAPIResponse<CureProfile>> GetCureProfileAsync(string id, string accessToken)
        {
            if (string.IsNullOrWhiteSpace(id) || string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<CureProfile>.Failed($"{nameof(GetCureProfileAsync)} has mandatory arguments: {nameof(id)}, {nameof(accessToken)}.");
            }

            var response = await _graphqlService.SendQueryAsync<CureProfileFetchResponse>(CureProfileQueries.Get, new { id }, accessToken);
            if (!response.IsSuccess)
            {
                return GenericAPIResponse<CureProfile>.Failed($"{nameof(CureProfileService)} failed at fetching a cure-profile: {response.Errors}—{response.Errors.Message}.");
            }
            return GenericAPIResponse<CureProfile>.Success(response.Data.CureProfile);
        }

        public async Task<GenericAPIResponse<IEnumerable<CureProfile>>> GetCureProfilesAsync(string[] ids, string accessToken)
        {
            // A single blank entry rejects the whole batch, for example ["a", " "] fails. An empty
            // array passes the check and is sent as is.
            if (ids == null || ids.Any(id => string.IsNullOrWhiteSpace(id)) || string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<IEnumerable<CureProfile>>.Failed($"{nameof(GetCureProfilesAsync)} has mandatory arguments: {nameof(ids)}, {nameof(accessToken)}.");
            }

            // The ids are sent as one array, so all profiles arrive in a single round trip.
            var response = await _graphqlService.SendQueryAsync<CureProfilesFetchResponse>(CureProfileQueries.GetMultiple, new { ids }, accessToken);
            if (!response.IsSuccess)
            {
                return GenericAPIResponse<IEnumerable<CureProfile>>.Failed($"{nameof(CureProfileService)} failed at fetching cure-profiles: {response.Errors}—{response.Errors.Message}.");
            }
            return GenericAPIResponse<IEnumerable<CureProfile>>.Success(response.Data.CureProfiles);
        }

        public async Task<GenericAPIResponse<UpdatedCureProfile>> UpdateCureProfileAsync(string id, CureOverrides overrides, string accessToken)
        {
            // Unlike creation, an update requires overrides, because overrides are the only data
            // the mutation changes.
            if (string.IsNullOrWhiteSpace(id) || overrides == null || string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<UpdatedCureProfile>.Failed($"{nameof(UpdateCureProfileAsync)} has mandatory arguments: {nameof(id)}, {nameof(overrides)}, {nameof(accessToken)}.");
            }

            // Only the id and the overrides are sent. The cure unit and material stay as they were
            // set at creation.
            var response = await _graphqlService.SendQueryAsync<CureProfileUpdateResponse>(CureProfileQueries.Update, new { id, overrides }, accessToken);
            if (!response.IsSuccess)
            {
                return GenericAPIResponse<UpdatedCureProfile>.Failed($"{nameof(CureProfileService)} failed at updating a cure-profile: {response.Errors}—{response.Errors.Message}.");
            }
            return GenericAPIResponse<UpdatedCureProfile>.Success(response.Data.UpdatedCureProfile);
        }
    }
}
