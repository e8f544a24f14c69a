/*
 * Fetches one organization by id from the GraphQL API, with its name, cureUnitLimit and member
 * users (id, email, name), and returns it in a GenericAPIResponse.
 */
namespace ZaldeRio.Services
{
    using System;
    using System.Threading.Tasks;
    using ZaldeRio.Interfaces;
    using ZaldeRio.Models;
    using ZaldeRio.Models.Origin;

    /// <summary>The organization service.</summary>
    public class OrganizationService : IOrganizationService
    {
        private readonly IQueryRunner _graphqlService;

        /// <summary>
        /// Initializes a new instance of the <see cref="OrganizationService"/> class.
        /// </summary>
        /// <param name="graphqlQueryService">The graphql query service.</param>
        public OrganizationService(IQueryRunner graphqlQueryService)
        {
            _graphqlService = graphqlQueryService ?? throw new ArgumentNullException(nameof(IQueryRunner));
        }

        /// <summary>The get async.</summary>
        /// <param name="organizationId">The organization id to fetch users from.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns>The generic api response for GetOrganization</returns>
        public async Task<GenericAPIResponse<OriginOrganization>> GetAsync(string organizationId, string accessToken)
        {
            // Only the token is validated. A null or blank organizationId is still sent, and
            // handling it is left to the server, since the query declares $id as ID!.
            if (string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<OriginOrganization>.Failed(
                    "GetAsync has mandatory arguments: accessToken");
            }

            // The query text is fixed and takes the id only through the $id variable, so the
            // anonymous object's property must stay named id.
            const string query = @"
                          query Organization($id: ID!) {
                            organization(id: $id) {
                              id
                              name
                              cureUnitLimit
                              users {
                                id
                                email
                                name
                              }
                            }
                          }";

            var response =
                await _graphqlService.SendQueryAsync<GetOrganizationResponse>(query, new {id = organizationId}, accessToken);

            // A success flag with null Data is also treated as failure, so Success is never built
            // from a missing payload.
            if (!response.IsSuccess || response.Data == null)
            {
                return GenericAPIResponse<OriginOrganization>.Failed(
                    "Failed to fetch origin user organization. Ex:" + response.Errors.Message);
            }

            return GenericAPIResponse<OriginOrganization>.Success(response.Data.Organization);
        }
    }
}
