/*
 * Fetches the signed-in user's profile and obtains a sign-in token by sending GraphQL text through
 * an injected query runner. The profile query passes the caller's access token and no variables.
 * The sign-in mutation passes email and password as variables, with auth turned off. Each method
 * reads one nested field from the response and returns null, without throwing, when the result or
 * any level of it is missing.
 */
using ZaldeRio.Interfaces;
using ZaldeRio.Models.Origin;
using System;
using System.Threading.Tasks;

namespace ZaldeRio.Services
{
    public class OriginUserService : IOriginUserService
    {
        private readonly IQueryRunner _graphqlService;

        /// <summary>
        /// A null runner is rejected here, so the methods below never need to check the field.
        /// </summary>
        public OriginUserService(IQueryRunner graphqlQueryService)
        {
            _graphqlService = graphqlQueryService ?? throw new ArgumentNullException(nameof(IQueryRunner));
        }


        /// <summary>
        /// To get user profile information.
        /// </summary>
        /// <param name="accessToken">user access token</param>
        /// <returns>UserProfile</returns>
        public async Task<UserProfile> GetUserProfileAsync(string accessToken)
        {
            // The variables are null because the me query takes no arguments. The user is
            // identified only by the access token passed as the third argument, and the fields
            // listed in the selection set are the only ones the server returns.
            var userProfileResult = await _graphqlService.SendQueryAsync<GetUserProfileResponse>(@"query Me {
                                              me {
                                                id
                                                firebaseId
                                                name
                                                organizationId
                                                isAdmin
                                                isSuperAdmin
                                                hasLayerOverridesRole
                                                hasMaterialsAccess
                                                hasPrintingProcessAccess
                                                hasOpenMaterialLicense
                                                modelCollectionIds
                                                materialCollectionIds
                                                materialIds
                                                modelIds
                                                printerIds
                                              }
                                            }", null, accessToken);

            // The null-conditional chain yields null when the runner returns null, the response
            // carries no data, or the profile field is absent.
            return userProfileResult?.Data?.Profile;

        }

        public async Task<string> LoginToLocalCloudAsync(string email, string password)
        {
            // Sign-in happens before any user token exists, so a fixed placeholder string is sent
            // as the token argument, and no auth header is added.
            var result = await _graphqlService.SendQueryAsync<GetLocalCloudUserToken>(@"mutation SignIn($email: String!, $password: String!) 
            {
                signIn(email: $email, password: $password) {
                    token
                }
            }", new { email = email, password = password }, "dummy-token", addAuth: false);

            // This returns null when the result, its data or the signIn field is missing. A caller
            // cannot tell a rejected sign-in from an empty response.
            return result?.Data?.SignIn?.Token;

        }
    }

}
