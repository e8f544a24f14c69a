/*
 * Creates, reads, updates and deletes cure units by sending GraphQL queries from CureUnitQueries
 * through the injected query runner, each request carrying the caller's access token. Every async
 * method first rejects blank arguments with a Failed response before any request is sent. It then
 * turns a failed runner response into a Failed response that includes the error text, or unwraps
 * the nested payload object into a Success. The database service holds one default cure-unit id
 * under the ConnectivityIssuer.P3 key: SetAsDefaultCureUnit writes it, and GetUserCureUnitsAsync
 * reads it to flag the matching unit in its results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZaldeRio.DAL;
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using ZaldeRio.Models.Origin.CureUnit;
using ZaldeRio.Queries;

namespace ZaldeRio.Services
{
    public class CureUnitService : ICureUnitService
    {
        /// <summary>
        /// Runs every GraphQL query; the IsSuccess, Errors and Data of its response decide what
        /// each async method returns.
        /// </summary>
        private readonly IQueryRunner _graphqlService;
        /// <summary>
        /// Used only for the default cure-unit id, which is written and read under the
        /// ConnectivityIssuer.P3 and DefaultType.CureUnit keys.
        /// </summary>
        private readonly IUserAssetsDBService _dbService;

        /// <summary>
        /// Initializes a new instance of the <see cref="CureUnitService"/> class.
        /// </summary>
        /// <param name="graphqlService">The graphql service.</param>
        /// <param name="dbService">The database service to use for persistence.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public CureUnitService(IQueryRunner graphqlService, IUserAssetsDBService dbService)
        {
            // Both dependencies are required at construction, so the methods below use them
            // without null checks.
            _graphqlService = graphqlService ?? throw new ArgumentNullException("IQueryRunner");
            _dbService = dbService ?? throw new ArgumentNullException("dbService");
        }

        /// <summary>
        /// Creates the cure unit asynchronous.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="published">if set to <c>true</c> [published].</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns></returns>
        public async Task<GenericAPIResponse<CreatedCureUnit>> CreateCureUnitAsync(string name, bool published, string accessToken)
        {
            // Whitespace-only values count as missing. For example, a name of "  " returns Failed
            // without contacting the API.
            if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<CreatedCureUnit>.Failed(
                    string.Format("{0} has mandatory arguments: name, accessToken.", "CreateCureUnitAsync"));
            }

            // The anonymous object becomes the GraphQL variables, so its property names must match
            // the variables declared in CureUnitQueries.Create; published is passed through
            // unchanged.
            var response = await _graphqlService.SendQueryAsync<CureUnitCreationResponse>(CureUnitQueries.Create,
                new
                {
                    name = name,
                    published = published
                }, accessToken);

            if (!response.IsSuccess)
            {
                // The message embeds both the Errors object and its Message text, so the caller
                // sees the runner's or server's error description.
                return GenericAPIResponse<CreatedCureUnit>.Failed(
                    string.Format("CureUnitService failed at creating a cure-unit: {0}—{1}.", response.Errors, response.Errors.Message));
            }

            // The CreatedCureUnit returned is the server's payload as deserialized, not a value
            // built locally.
            return GenericAPIResponse<CreatedCureUnit>.Success(response.Data.CreatedCureUnit);
        }


        /// <summary>
        /// Deletes the cure unit asynchronous.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns></returns>
        public async Task<GenericAPIResponse<DeletedCureUnit>> DeleteCureUnitAsync(string id, string accessToken)
        {
            // Same guard as creation: both the id and the token must be non-blank before anything
            // is sent.
            if (string.IsNullOrWhiteSpace(id) || string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<DeletedCureUnit>.Failed(
                    string.Format("{0} has mandatory arguments: id, accessToken.", "DeleteCureUnitAsync"));
            }

            // Only the id is sent; the DeletedCureUnit payload from the response is returned as
            // is.
            var response = await _graphqlService.SendQueryAsync<CureUnitDeletionResponse>(CureUnitQueries.Delete,
                new
                {
                    id = id
                }, accessToken);

            if (!response.IsSuccess)
            {
                return GenericAPIResponse<DeletedCureUnit>.Failed(
                    string.Format("CureUnitService failed at deleting a cure-unit: {0}—{1}.", response.Errors, response.Errors.Message));
            }

            return GenericAPIResponse<DeletedCureUnit>.Success(response.Data.DeletedCureUnit);
        } 


        /// <summary>
        /// Gets the cure unit asynchronous.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns></returns>
        public async Task<GenericAPIResponse<CureUnit>> GetCureUnitAsync(string id, string accessToken)
        {
            if (string.IsNullOrWhiteSpace(id) || string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<CureUnit>.Failed(
                    string.Format("{0} has mandatory arguments: id, accessToken.", "GetCureUnitAsync"));
            }

            // The shorthand new { id } produces a variable named id, the same shape as the
            // explicit id = id used by the other methods.
            var response = await _graphqlService.SendQueryAsync<CureUnitFetchResponse>(CureUnitQueries.Get,
                new
                {
                    id
                }, accessToken);

            if (!response.IsSuccess)
            {
                return GenericAPIResponse<CureUnit>.Failed(
                    string.Format("CureUnitService failed at fetching a cure-unit: {0}—{1}.", response.Errors, response.Errors.Message));
            }

            // Success wraps response.Data.CureUnit directly; this method does not apply the
            // default-unit flag that GetUserCureUnitsAsync sets.
            return GenericAPIResponse<CureUnit>.Success(response.Data.CureUnit);
        }

        /// <summary>
        /// Tries to mark the provided cure unit as default.
        /// </summary>
        /// <param name="id">The ID of the cure unit to mark as default.</param>
        /// <returns></returns>
        public GenericAPIResponse<bool> SetAsDefaultCureUnit(string id)
        {
            // The try covers the database write, so an exception from SetDefault becomes a Failed
            // response instead of propagating to the caller.
            try
            {
                if (string.IsNullOrWhiteSpace(id))
                    return GenericAPIResponse<bool>.Failed("No Cure Unit Id passed");
                
                // The id is not checked against the API here, so any non-blank id is passed to the
                // database as given.
                _dbService.SetDefault(ConnectivityIssuer.P3, DefaultType.CureUnit, id);

                return GenericAPIResponse<bool>.Success(true);
            }
            catch
            {
                return GenericAPIResponse<bool>.Failed("Failed to set cure unit as default");
            }

        }


        /// <summary>
        /// Gets the cure units asynchronous.
        /// </summary>
        /// <param name="ids">The ids.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns></returns>
        public async Task<GenericAPIResponse<IEnumerable<CureUnit>>> GetCureUnitsAsync(string[] ids, string accessToken)
        {
            // A null array, or any blank element, fails the whole call. For example, ["a", " "]
            // returns Failed, while an empty array passes the check and is sent.
            if (ids == null || ids.Any(id => string.IsNullOrWhiteSpace(id))
                || string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<IEnumerable<CureUnit>>.Failed(
                    string.Format("{0} has mandatory arguments: ids, accessToken.", "GetCureUnitsAsync"));
            }

            // The whole array goes out in one request as the ids variable, so one failed response
            // fails the entire batch.
            var response = await _graphqlService.SendQueryAsync<CureUnitsFetchResponse>(CureUnitQueries.GetMultiple,
                new
                {
                    ids
                }, accessToken);

            if (!response.IsSuccess)
            {
                return GenericAPIResponse<IEnumerable<CureUnit>>.Failed(
                    string.Format("CureUnitService failed at fetching cure-units: {0}—{1}.", response.Errors, response.Errors.Message));
            }

            return GenericAPIResponse<IEnumerable<CureUnit>>.Success(response.Data.CureUnits);
        }


        /// <summary>
        /// Gets the user cure units asynchronous.
        /// </summary>
        /// <param name="accessToken">The access token.</param>
        /// <returns></returns>
        public async Task<GenericAPIResponse<IEnumerable<CureUnit>>> GetUserCureUnitsAsync(string accessToken)
        {
            if (string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<IEnumerable<CureUnit>>.Failed(
                    string.Format("{0} has mandatory argument: accessToken.", "GetUserCureUnits"));
            }

            // The query declares no variables; the empty anonymous object serializes to {}.
            var response = await _graphqlService.SendQueryAsync<UserCureUnitsFetchResponse>(CureUnitQueries.GetMultipleForUser,
                new
                {
                }, accessToken);

            // On success, each returned unit is rebuilt with the same fields plus a final flag
            // that is true only where its Id equals the stored default id. For example, with
            // stored default "b" and units a, b, c, the flags are false, true, false. If the
            // stored id matches no returned unit, every flag is false. ToList materializes the
            // projection before the response is returned.
            if (!response.IsSuccess)
            {
                return GenericAPIResponse<IEnumerable<CureUnit>>.Failed(
                    string.Format("CureUnitService failed at fetching user cure-units: {0}—{1}.", response.Errors, response.Errors.Message));
            }
           
            //if default cure unit is not null, set to default. Only applicable for multi-cure unit mode.
            var defaultCureUnitId = _dbService.GetDefault(ConnectivityIssuer.P3, DefaultType.CureUnit);

            //return payload with default.
            return GenericAPIResponse<IEnumerable<CureUnit>>.Success(response.Data.UserCureUnits.Select(cureUnit => new CureUnit(
                    cureUnit.Id,
                    cureUnit.Name,
                    cureUnit.OrganizationId,
                    cureUnit.CreatorId,
                    cureUnit.CreatedAt,
                    cureUnit.ModifiedAt,
                    cureUnit.Published,
                    cureUnit.Profiles,
                    cureUnit.Id == defaultCureUnitId
                )).ToList()
            );
        }

        /// <summary>
        /// Updates the cure unit asynchronous.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="name">The name.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns></returns>
        public async Task<GenericAPIResponse<UpdatedCureUnit>> UpdateCureUnitAsync(string id, string name, string accessToken)
        {
            // All three arguments are required. The update sends only the id and the new name, so
            // the published state is not part of this call.
            if (string.IsNullOrWhiteSpace(id) || string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<UpdatedCureUnit>.Failed(
                    string.Format("{0} has mandatory arguments: id, name, accessToken.", "UpdateCureUnitAsync"));
            }

            var response = await _graphqlService.SendQueryAsync<CureUnitUpdateResponse>(CureUnitQueries.Update,
                new
                {
                    id = id,
                    name = name
                }, accessToken);

            // Failure handling matches the other methods; on success the server's UpdatedCureUnit
            // payload is returned unchanged.
            if (!response.IsSuccess)
            {
                return GenericAPIResponse<UpdatedCureUnit>.Failed(
                    string.Format("CureUnitService failed at updating a cure-unit: {0}—{1}.", response.Errors, response.Errors.Message));
            }

            return GenericAPIResponse<UpdatedCureUnit>.Success(response.Data.UpdatedCureUnit);
        }
    }
}
