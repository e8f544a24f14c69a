/*
 * A single GraphQL query with no variables fetches the available trays with their name, length and
 * width; Failed is returned when the response, its data or its success flag is missing.
 */
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeRio.Services
{
    public class OriginTrayService : IOriginTrayService
    {
        private readonly IQueryRunner _graphqlService;

        public OriginTrayService(IQueryRunner graphqlService)
        {
            _graphqlService = graphqlService ?? throw new System.ArgumentNullException(nameof(graphqlService));
        }

        public async Task<GenericAPIResponse<IEnumerable<OriginTray>>> GetAllAsync(string accessToken)
        {
            var query = @"query trays {
                                              trays {
                                                name
                                                length
                                                width
                                              }
                                            }";

            // The query declares no variables, so null is passed in their place.
            var response = await _graphqlService.SendQueryAsync<GetOriginTrays>(query, null, accessToken);
            // Data is checked through the null-conditional first, so a null response fails here
            // before IsSuccess is read.
            if (response?.Data == null || !response.IsSuccess)
            {
                return GenericAPIResponse<IEnumerable<OriginTray>>.Failed($"Origin Tray Servce failed to fetch trays");
            }
            return GenericAPIResponse<IEnumerable<OriginTray>>.Success(response.Data.Trays);
        }
    }
}
