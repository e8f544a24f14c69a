/*
 * Posts a GraphQL query and its variables as JSON to one fixed URL with a bearer token, and
 * returns the data part of the reply deserialized as the caller's type. Every failure path logs
 * and returns null instead of throwing: an empty token, a non-success status, a reply that will
 * not deserialize, or an exception while sending. Because T must be a class, default(T) is always
 * null, so callers have to check for it.
 */
using Newtonsoft.Json;
using NLog;
using PrinterDriverORIGIN.Interfaces;
using PrinterDriverORIGIN.Models;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace PrinterDriverORIGIN.Services
{
    public class GraphqlQueryService : IQueryRunner
    {
        private readonly string url;
        private readonly OriginLogger logger;

        public GraphqlQueryService(string url)
        {
            this.url = url;
            logger = new OriginLogger(LogManager.GetCurrentClassLogger());
        }

        /// <summary>
        /// The body is an object with "query" and "variables" properties serialized by Json.NET.
        /// The token is checked first, so no request is sent without one.
        /// </summary>
        public async Task<T> SendQuery<T>(string query, object variables, string accessToken) where T : class, new()
        {
            if (string.IsNullOrEmpty(accessToken))
            {
                logger.Info("Access Token is empty in the query that was sent: " + query);
                return default(T);
            }

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Add("Authorization", "Bearer " + accessToken);
                    string postData = JsonConvert.SerializeObject(new { query, variables });
                    HttpContent content = new StringContent(postData, Encoding.UTF8, "application/json");

                    var response = await client.PostAsync(url, content);
                    var responseStr = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {

                        try
                        {
                            var queryWarpper = JsonConvert.DeserializeObject<QueryWarpper<T>>(responseStr);

                            if (null == queryWarpper)
                            {
                                logger.Warn($"Query Failed.\nQuery : {postData}");
                                return default(T);
                            }

                            // GraphQL errors are only logged. Any data returned with them is still
                            // passed back, so a caller may get a partial result.
                            if (queryWarpper.errors != null)
                            {
                                logger.Warn($"Query Failed.\nQuery : {postData}\nError :{queryWarpper.errors} ");
                            }
                            return queryWarpper?.Data;
                        }
                        catch (Exception e)
                        {
                            logger.Error(e, "Can DeserializeObject json  ", responseStr);
                            return default(T);
                        }

                    }

                    // Reached only for non-success status codes. The body read above is logged
                    // together with the status code.
                    logger.Warn($"Query Failed.\nQuery : {postData}\nError :{responseStr}\nerror code:{response.StatusCode}");
                    return default(T);
                }
            }
            catch (Exception e)
            {
                logger.Error(e, "Sending the query failed ", query);
                return default(T);
            }
        }
    }
}
