using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RestSharp;

namespace X3DAPIv2.Client
{
    /// <summary>
    /// Makes the HTTP calls of the API and reads their answers.
    /// </summary>
    public class ApiClient
    {
        private readonly Configuration _configuration;

        public ApiClient(Configuration configuration)
        {
            _configuration = configuration;
            RestClient = new RestClient();
        }

        /// <summary>
        /// Gets or sets the RestClient that sends the requests.
        /// </summary>
        public RestClient RestClient { get; set; }

        /// <summary>
        /// A request for a path below the base path. Query parameters with a null value are left
        /// out.
        /// </summary>
        public IRestRequest PrepareRequest(string path, Method method, params Tuple<string, string>[] queryParams)
        {
            var request = new RestRequest(path, method);
            foreach (var param in queryParams.Where(p => p.Item2 != null))
            {
                request.AddQueryParameter(param.Item1, param.Item2);
            }
            return request;
        }

        public IRestResponse CallApi(IRestRequest request)
        {
            return RestClient.Execute(request);
        }

        public Task<IRestResponse> CallApiAsync(IRestRequest request)
        {
            return RestClient.ExecuteAsync(request);
        }

        /// <summary>
        /// A Stream answer is written to a file in the temporary folder, named as the printer
        /// names it in Content-Disposition, and returned open; anything else is read as JSON.
        /// </summary>
        public object Deserialize(IRestResponse response, Type type)
        {
            if (type == typeof(Stream))
            {
                var disposition = response.Headers.FirstOrDefault(h => string.Equals(h.Name, "Content-Disposition", StringComparison.OrdinalIgnoreCase));
                var match = disposition == null ? Match.Empty : Regex.Match(disposition.Value.ToString(), @"filename=['""]?([^'""\s;]+)['""]?");
                var fileName = match.Success ? Path.GetFileName(match.Groups[1].Value) : Guid.NewGuid().ToString("N");
                var filePath = Path.Combine(_configuration.TempFolderPath, fileName);
                File.WriteAllBytes(filePath, response.RawBytes ?? new byte[0]);
                return new FileStream(filePath, FileMode.Open);
            }
            return JsonConvert.DeserializeObject(response.Content, type);
        }
    }
}
