/*
 * Posts GraphQL requests to the ApiUrl of the ConnectivityIssuer.P3 environment model and turns
 * each reply into a GenericAPIResponse<T>. The body is JSON-encoded as { query, variables } and
 * sent with an optional bearer header. The reply text is deserialized straight into
 * GenericAPIResponse<T>. A JsonSerializationException leads to a second parse of the same text as
 * OriginError to surface the server's first error message. Exceptions reaching the outer handler
 * become Failed responses carrying the exception message.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Http;
using Common.LoggerWrapper;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using System.Net;
using ZaldeRio.Interfaces;

namespace ZaldeRio.Services
{
    public sealed class GraphqlQueryRunner : IQueryRunner
    {
        private readonly IEnvironmentService _environmentService;
        /// <summary>
        /// Static, so a single client is shared by every instance; each constructor call replaces
        /// it with a new client from HttpClientFactory.Create.
        /// </summary>
        private static HttpClient _httpClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphqlQueryRunner"/> class.
        /// </summary>
        public GraphqlQueryRunner(IEnvironmentService environmentService)
        {
            // ServicePointManager settings are process-wide, so this affects other HTTP calls in
            // the process, not only this runner's.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            _httpClient = HttpClientFactory.Create();
            _environmentService = environmentService ?? throw new ArgumentNullException(nameof(environmentService));
        }

        /// <summary>
        /// Sends a GraphQL query with its variables to the API.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="query">The qraphql query to use.</param>
        /// <param name="variables">The graphql variables</param>
        /// <param name="accessToken">Authentiction Token</param>
        /// <param name="addAuth">Include oAuth Header in request</param>
        /// <returns>A task that will run the query against the graphql API.</returns>
        public async Task<GenericAPIResponse<T>> SendQueryAsync<T>(string query, object variables, string accessToken, bool addAuth=true)
            where T : class, new()
        {
            // The token is required even when addAuth is false, so a call without the header still
            // needs a non-empty token.
            if (string.IsNullOrEmpty(accessToken))
            {
                Logger.Instance.Error("Access Token is empty in the query that was sent: " + query);
                return GenericAPIResponse<T>.Failed("Access Token is empty in the query that was sent: " + query);
            }

            // Declared outside the try so the catch blocks can log the body. It stays empty when
            // the failure happens before the body is read.
            string jsonString = "";
            try
            {
                var serializedQuery =
                    JsonConvert.SerializeObject(new
                    {
                        query = query,
                        variables = variables
                    }
                );

                Logger.Instance.Info("The json that is going to be sent: " + serializedQuery);

                // Create the request
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, _environmentService.GetEnvironmentModel(ConnectivityIssuer.P3).ApiUrl)
                {
                    Content = new StringContent(serializedQuery, Encoding.UTF8, "application/json")
                };
                if (addAuth)
                {
                    Logger.Instance.Info("Define Authorization header");
                    request.Headers.Add("Authorization", "Bearer " + accessToken);
                }

                // Send it to the server
                var response = await _httpClient.SendAsync(request);
                Logger.Instance.Info("The response that we got: " + response);

                // The HTTP status code is not examined; success or failure comes only from what
                // the body deserializes to.
                jsonString = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<GenericAPIResponse<T>>(jsonString);
            }
            catch (JsonSerializationException e)
            {
                try
                {
                    // For example, an errors list whose first message is "Field x not found"
                    // returns Failed with that text and code -1. If that message contains "Bad
                    // Request", or the list is missing or empty, control falls through and reports
                    // the original exception instead.
                    var originErrorResult = JsonConvert.DeserializeObject<OriginError>(jsonString);
                    var errorList = originErrorResult?.Errors;
                    if (errorList != null && errorList.Count > 0)
                    {
                        Logger.Instance.Error("Response from end point: " + query, errorList[0].Message);
                        if (!errorList[0].Message.Contains("Bad Request"))
                        {
                            return GenericAPIResponse<T>.Failed(errorList[0].Message, -1);
                        }
                    }
                }
                catch (JsonSerializationException je)
                {
                    Logger.Instance.Error("Response from end point: " + jsonString + "\n");
                    Logger.Instance.Error("Sending the query failed: " + query, je);
                    return GenericAPIResponse<T>.Failed(je.Message);
                }
                
                Logger.Instance.Error("Response from end point: " + jsonString + "\n");
                Logger.Instance.Error("Sending the query failed: " + query, e);
                return GenericAPIResponse<T>.Failed(e.Message);
            }
            catch (Exception e)
            {
                // Reached for non-serialization failures, such as a missing environment model or a
                // failed send; jsonString is often still empty here.
                Logger.Instance.Error("Response from end point: " + jsonString + "\n");
                Logger.Instance.Error("Sending the query failed: " + query, e);
                return GenericAPIResponse<T>.Failed(e.Message);
            }
        }
    }
}
