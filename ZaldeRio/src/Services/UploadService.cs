/*
 * Sends local files to remote storage and turns a server-side layer-override file into objects.
 * Each upload method first rejects missing arguments, then probes the file with an exclusive open
 * so that a file held by another process fails fast, and only then reads it. Upload streams the
 * file through a Firebase storage reference and prints progress to the console. The two on-premise
 * methods post a GraphQL multipart form to the API URL of the P3 environment. GetCsvAsJson runs a
 * mutation through the query runner and maps the returned JSON to a list, and expected failures
 * come back as a failed GenericAPIResponse with a message and often an error code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using Common.LoggerWrapper;
using Firebase.Storage;

namespace ZaldeRio.Services
{
    internal class UploadService : IUploadService
    {
        /// <summary>
        /// Runs GraphQL queries; only GetCsvAsJson uses it, while the uploads build their own HTTP
        /// requests.
        /// </summary>
        private readonly IQueryRunner _graphqlService;
        /// <summary>
        /// Supplies the API URL for the on-premise uploads, read on each call from the P3
        /// environment model.
        /// </summary>
        private readonly IEnvironmentService _environmentService;

        public UploadService(
            IQueryRunner graphqlQueryService,
            IEnvironmentService environmentService)
        {
            this._graphqlService = graphqlQueryService ?? throw new ArgumentNullException("graphqlQueryService");
            this._environmentService = environmentService ?? throw new ArgumentNullException("environmentService");
        }

        /// <summary>
        /// Opens the file for reading with FileShare.None, which fails if any other handle is open
        /// on it. The exception filter keeps only errors whose HResult has 32 in its low 16 bits
        /// and reports those as locked. Any other IOException, such as a missing file, is not
        /// caught and reaches the caller, so false means the file could be opened exclusively at
        /// the moment of the probe.
        /// </summary>
        private bool IsFileLocked(string filePath)
        {
            try
            {
                using (FileStream fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    fileStream.Close();
                }
            }
            catch (IOException ex) when ((ex.HResult & 0x0000FFFF) == 32)
            {
                return true;
            }
            return false;
        }

        public async Task<GenericAPIResponse <Boolean>> Upload(FirebaseStorageReference storage, UploadPerLayerCsv uploadData, String accessToken)
        {
            if (String.IsNullOrWhiteSpace(accessToken) || uploadData == null)
            {
                return GenericAPIResponse<Boolean>.Failed("UploadCsv has mandatory arguments: uploadData, accessToken");
            }
            if (IsFileLocked(uploadData.FilePath))
            {
                return GenericAPIResponse<Boolean>.Failed("Unable to open file: it is opened by another process.", Common.OriginConsts.OriginApiErrors.FileOpenedByAnotherProcess);
            }

            // Reopened after the probe released its exclusive handle; the stream must stay open
            // until the awaited task completes, so it is disposed only in the finally block, on
            // both success and failure.
            FileStream stream = File.Open(uploadData.FilePath, FileMode.Open, FileAccess.Read);
            CancellationTokenSource cancellation = new CancellationTokenSource();
            FirebaseStorageTask task = storage.PutAsync(stream, cancellation.Token);
            // Captured by the handler below so a console line appears only when the percentage
            // changes; for events at 10, 10 and 25 percent it prints 10 and 25. Starting at 0 also
            // suppresses an initial 0 percent event.
            int previousPercentage = 0;
            task.Progress.ProgressChanged += (s, e) =>
            {
                if(e.Percentage != previousPercentage)
                {
                    Console.WriteLine($"Upload Progress: {e.Percentage} %");
                    previousPercentage = e.Percentage;
                }
            };

            try
            {
                // Awaiting the task yields the download URL; any exception from the transfer is
                // logged and returned as UnableToUploadFileToServer instead of propagating.
                String download = await task;
                Logger.Instance.Debug("Upload successful, here is the download link:\n" + download);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error($"Unable to upload file: {ex}");
                return GenericAPIResponse<Boolean>.Failed("Unable to upload file to server", Common.OriginConsts.OriginApiErrors.UnableToUploadFileToServer);
            }
            finally
            {
                stream.Dispose();
            }

            return GenericAPIResponse<Boolean>.Success(true);
        }

        /// <summary>
        /// Posts the model file and its metadata as one multipart request with three parts:
        /// operations holds the mutation with the file variable set to null, map ties form part "0"
        /// to variables.file so the server places the uploaded file in that variable, and part "0"
        /// carries the bytes under the original file name.
        /// </summary>
        public async Task<GenericAPIResponse<Boolean>> uploadOnPremiseModel(String filePath, Boolean rawMesh, String modelId, String contentType, String accessToken)
        {
            if (String.IsNullOrWhiteSpace(accessToken) || String.IsNullOrEmpty(filePath))
            {
                return GenericAPIResponse<Boolean>.Failed("UploadOnPremiseLayerOverrides has mandatory arguments: filePath, accessToken");
            }
            if (IsFileLocked(filePath))
            {
                return GenericAPIResponse<Boolean>.Failed("Unable to open file: it is opened by another process.", Common.OriginConsts.OriginApiErrors.FileOpenedByAnotherProcess);
            }

            // Only filePath and accessToken are validated; modelId and contentType are passed
            // through as given, and the query selects fields of the created model although the
            // response body is never read here.
            var operations = JsonConvert.SerializeObject(new
            {
                query = "mutation UploadModelOnPremise($file: Upload!, $isRawMesh: Boolean!, $modelId: String!, $contentType: String) {\r\n        uploadModelOnPremise(file: $file, isRawMesh: $isRawMesh, modelId: $modelId, contentType: $contentType) {\r\n          id\r\n          collectionId\r\n          hasError\r\n          error {\r\n            error\r\n            error_stack\r\n            previous_state\r\n            friendlyError\r\n          }\r\n          isReady\r\n          isQueued\r\n          meshUrl\r\n          name\r\n          ownerId\r\n          scale\r\n          size: fileSize\r\n          taskProgress\r\n          thumbnailUrl\r\n          uploadedAt\r\n          modifiedAt\r\n          volume\r\n          x\r\n          y\r\n          z\r\n          jobs {\r\n            totalCount\r\n          }\r\n        }\r\n      }",
                variables = new AddModelOnPremise
                {
                    File = null,
                    IsRawMesh = rawMesh,
                    ModelId = modelId,
                    ContentType = contentType
                }
            });
            var map = JsonConvert.SerializeObject(new Dictionary<int, string[]> {
                {
                    0,
                    new[] { "variables.file" }
                },
            });

            using (var client = new HttpClient())
            {
                var fileName = Path.GetFileName(filePath);
                // Reads the whole file into memory before sending, so memory use grows with file
                // size.
                var fileBytes = File.ReadAllBytes(filePath);
                var uri = this._environmentService.GetEnvironmentModel(ConnectivityIssuer.P3).ApiUrl;

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                // The boundary is built from the current time in invariant culture format, so it
                // does not depend on the user's locale.
                using (var form = new MultipartFormDataContent("Upload----" + DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                {
                    form.Add(new StringContent(operations), "operations");
                    form.Add(new StringContent(map), "map");
                    form.Add(new ByteArrayContent(fileBytes, 0, fileBytes.Length), "0", fileName);

                    // Only the HTTP status is checked: a success status returns true without
                    // looking at the GraphQL body, any other status falls through to the failed
                    // response below, and an exception from PostAsync is not caught and reaches
                    // the caller.
                    using (var response = await client.PostAsync(uri, form))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            return GenericAPIResponse<Boolean>.Success(true);
                        }
                    }
                }
            }

            return GenericAPIResponse<Boolean>.Failed("Unable to upload file to server", Common.OriginConsts.OriginApiErrors.UnableToUploadFileToServer);

        }

        /// <summary>
        /// Same multipart flow as uploadOnPremiseModel, but the variables are a plain dictionary
        /// holding a null file and the material id, and the mutation asks only for fileName.
        /// </summary>
        public async Task<GenericAPIResponse<Boolean>> uploadOnPremiseLayerOverrides(String filePath, String materialId, String accessToken)
        {
            if (String.IsNullOrWhiteSpace(accessToken) || String.IsNullOrEmpty(filePath))
            {
                return GenericAPIResponse<Boolean>.Failed("UploadOnPremiseLayerOverrides has mandatory arguments: filePath, accessToken");
            }
            if (IsFileLocked(filePath))
            {
                return GenericAPIResponse<Boolean>.Failed("Unable to open file: it is opened by another process.", Common.OriginConsts.OriginApiErrors.FileOpenedByAnotherProcess);
            }

            var operations = JsonConvert.SerializeObject(new
            {
                query = @"
           mutation UploadMaterialLayerOverridesOnPremise($file: Upload!, $materialId: String!) {
              uploadMaterialLayerOverridesOnPremise(file: $file, materialId: $materialId) {
                fileName
              }
            }
        ",
                variables = new Dictionary<string, string>()
                {
                    { "file", null },
                    { "materialId", materialId }
                }
            });
            var map = JsonConvert.SerializeObject(new Dictionary<int, string[]>
            {
                {
                    0,
                    new[] { "variables.file" }
                },
            });

            using (var client = new HttpClient())
            {
                var fileName = Path.GetFileName(filePath);
                var fileBytes = File.ReadAllBytes(filePath);
                var uri = this._environmentService.GetEnvironmentModel(ConnectivityIssuer.P3).ApiUrl;

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                using (var form = new MultipartFormDataContent("Upload----" + DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                {
                    form.Add(new StringContent(operations), "operations");
                    form.Add(new StringContent(map), "map");
                    form.Add(new ByteArrayContent(fileBytes, 0, fileBytes.Length), "0", fileName);

                    using (var response = await client.PostAsync(uri, form))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            return GenericAPIResponse<Boolean>.Success(true);
                        }
                    }
                }
            }

            return GenericAPIResponse<Boolean>.Failed("Unable to upload file to server", Common.OriginConsts.OriginApiErrors.UnableToUploadFileToServer);
        }

        /// <summary>
        /// Asks the server to convert a previously uploaded layer-override file into JSON and maps
        /// the result to a list; the request object is sent as the mutation variables.
        /// </summary>
        public async Task<GenericAPIResponse<GetUserLayerOverridesAsJson>> GetCsvAsJson(LayerOverridesAsJsonRequest file, String accessToken)
        {
            if (String.IsNullOrWhiteSpace(accessToken) || file == null)
            {
                return GenericAPIResponse<GetUserLayerOverridesAsJson>.Failed("UploadCsv has mandatory arguments: uploadData, accessToken");
            }
            GenericAPIResponse<GetUserLayerOverridesAsJsonResponse> response = await this._graphqlService.SendQueryAsync<GetUserLayerOverridesAsJsonResponse>(@"
          mutation GetUserLayerOverridesJSON(
              $fileName: String!
              $andDelete: Boolean
            ) {
              getUserLayerOverridesJSON(
                fileName: $fileName,
                andDelete: $andDelete
              )
            }", file, accessToken, true);

            if (!response.IsSuccess)
            {
                // An error code of -1 keeps the server's own message and code; any other failure
                // is reported with the generic UnableToFetchJsonFromCsvFile code.
                if (response.Errors.ErrorCode == -1)
                    return GenericAPIResponse<GetUserLayerOverridesAsJson>.Failed(response.Errors.Message, response.Errors.ErrorCode);
                return GenericAPIResponse<GetUserLayerOverridesAsJson>.Failed("Unable to get layer overrides as json from file.", Common.OriginConsts.OriginApiErrors.UnableToFetchJsonFromCsvFile);
            }

            // The server returns a JSON object whose keys become layer indexes. For {"3": {...}}
            // the loop below yields one LayerOverrides with LayerIndex 3; a key that is not an
            // integer makes Convert.ToInt32 throw, and items are added in the order the dictionary
            // enumerates them.
            dynamic layerOverridesMap = JsonConvert.DeserializeObject<Dictionary<string, LayerOverrides>>(response.Data.GetUserLayerOverridesJson);
            GetUserLayerOverridesAsJson result = new GetUserLayerOverridesAsJson
            {
                LayerOverrides = new List<LayerOverrides>()
            };
            foreach (KeyValuePair<string, LayerOverrides> kvp in layerOverridesMap)
            {
                LayerOverrides layerOverride = kvp.Value;
                layerOverride.LayerIndex = Convert.ToInt32(kvp.Key);
                result.LayerOverrides.Add(layerOverride);
            }

            return GenericAPIResponse<GetUserLayerOverridesAsJson>.Success(result);
        }
    }
}
