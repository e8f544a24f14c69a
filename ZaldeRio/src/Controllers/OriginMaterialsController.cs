/*
 * Exposes HTTP endpoints under api/origin/materials that pass material requests to
 * IMaterialService and turn each service result into a JSON success wrapper or a 500 response.
 * Per-layer CSV files are read from a local path and uploaded to a Firebase Storage bucket under
 * the calling user's folder. The uploaded file is then either registered against a material
 * through UpdateMaterialOverridesAsync or converted to JSON through IUploadService. Almost every
 * service call passes the AccessToken held by the base controller, and the two private upload
 * helpers use it to fetch the user profile that names the storage folder. In the create, copy and
 * CSV actions, a failure with a positive error code is returned as a JSON body with that code and
 * message; the other actions log the failure and return a bare 500.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using Firebase.Storage;
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using Common.LoggerWrapper;
using Newtonsoft.Json;
using System.Web;
using Common.Shared;
using ZaldeRio.Filters;
using OriginSceneClr;

namespace ZaldeRio.Controllers
{
    /// <summary>
    /// Routes below are relative to this prefix, so Route("") on Create and Update both map to
    /// api/origin/materials itself and are told apart only by POST versus PUT.
    /// </summary>
    [RoutePrefix("api/origin/materials")]
    public class OriginMaterialsController : BaseOriginCloudApiController
    {
        /// <summary>
        /// Serves material create, copy, update, query, share, delete, default and layer-override
        /// calls; the constructor assigns it.
        /// </summary>
        private readonly IMaterialService _materialService = null;
        private readonly IOriginUserService _userService;
        /// <summary>
        /// Performs the Firebase and on-premise CSV uploads and the CSV-to-JSON conversion.
        /// </summary>
        private readonly IUploadService _uploadService;
        /// <summary>
        /// Supplies the FirebaseBucketUrl and the UseLocalCloud switch, both read from the P3
        /// environment model.
        /// </summary>
        private readonly IEnvironmentService _environmentService;

        /// <summary>
        /// Used only by DownloadCsv.
        /// </summary>
        private readonly IDownloadService _downloadService;

        /// <summary>
        /// Each dependency is required: a null argument throws ArgumentNullException at
        /// construction, so the actions use the fields without null checks.
        /// </summary>
        public OriginMaterialsController(
            IMaterialService materialService,
            IOriginUserService userService,
            IUploadService uploadService,
            IEnvironmentService environmentService,
            IDownloadService downloadService)
            : base()
        {
            _userService = userService ?? throw new ArgumentNullException(nameof(userService));
            _materialService = materialService ?? throw new ArgumentNullException(nameof(materialService));
            _uploadService = uploadService ?? throw new ArgumentNullException(nameof(uploadService));
            _environmentService = environmentService ?? throw new ArgumentNullException(nameof(environmentService));
            _downloadService = downloadService ?? throw new ArgumentNullException(nameof(downloadService));
        }

        /// <summary>
        /// Create new material.
        /// </summary>
        /// <param name="model">Source data of type <see cref="CreateMaterial"/>.</param>
        /// <returns>HttpResponseMessage with <see cref="CreatedMaterial"/> or exception as <see cref="HttpResponseException"/></returns>
        [HttpPost]
        [ValidateModel]
        [OriginUserInjector("originUser")]
        [Route("")]
        public async Task<IHttpActionResult> Create([FromBody] CreateMaterial model,
            [BindingIgnore] UserProfile originUser)
        {
            // The material is created first because the CSV step below needs its Id and OwnerId.
            var createMaterialResult = await _materialService.CreateMaterialAsync(model, this.AccessToken);
            if (createMaterialResult?.IsSuccess == true)
            {
                // The CSV step is optional. It runs only when FilePath is non-empty, names an
                // existing local file, and has the extension exactly ".csv". The comparison is
                // case-sensitive, so "layers.CSV" counts as no file and the plain create result is
                // returned.
                if (!string.IsNullOrEmpty(model.FilePath) && File.Exists(model.FilePath) &&
                    Path.GetExtension(model.FilePath) == ".csv")
                {
                    // Id and OwnerId come from the newly created material, not from the request.
                    var csvUploadModel = new UploadMaterialPerLayerCsv
                    {
                        Id = createMaterialResult.Data.Id,
                        OwnerId = createMaterialResult.Data.OwnerId,
                        FilePath = model.FilePath
                    };

                    // When the service reports a DeprecatedFbId, the storage folder is keyed by
                    // that value instead; for example, Id "abc" with DeprecatedFbId "xyz" uploads
                    // to jobs/xyz/specOverride.csv.
                    if (!string.IsNullOrEmpty(createMaterialResult.Data.DeprecatedFbId))
                    {
                        csvUploadModel.Id = createMaterialResult.Data.DeprecatedFbId;
                    }

                    // If the upload fails, the material has already been created and stays in
                    // place; only the error is returned.
                    var uploadCsvResult = await UploadMaterialCsv(csvUploadModel);
                    if (uploadCsvResult.IsSuccess)
                    {
                        // Attempted only after a successful upload, and it sends the new
                        // material's own Id, not the DeprecatedFbId used for the storage path.
                        var updateOverridesResult = await _materialService.UpdateMaterialOverridesAsync(new MaterialLayerOverrides
                        {
                            Id = createMaterialResult.Data.Id
                        }, this.AccessToken);
                        if (updateOverridesResult.IsSuccess)
                        {
                            // On this path the response carries UpdatedMaterialOverrides rather
                            // than CreatedMaterial.
                            return Ok(new SuccessResponseJsonModel<UpdatedMaterialOverrides>
                                (updateOverridesResult.Data));
                        }
                        else if (updateOverridesResult.Errors.ErrorCode > 0)
                        {
                            // A positive error code reaches the client as a JSON
                            // ErrorResponseJsonModel, and the message is also used as the HTTP
                            // reason phrase.
                            return ResponseMessage(new HttpResponseMessage(HttpStatusCode.InternalServerError)
                            {
                                Content = new StringContent(
                                        JsonConvert.SerializeObject(new ErrorResponseJsonModel<int, string>(updateOverridesResult.Errors.ErrorCode, updateOverridesResult.Errors.Message)),
                                        Encoding.UTF8,
                                        "application/json"),
                                ReasonPhrase = updateOverridesResult.Errors.Message
                            });
                        }

                        // A zero or negative code falls through to a generic 500 built from the
                        // message.
                        return InternalServerError(new Exception(updateOverridesResult.Errors.Message));
                    }
                    else if (uploadCsvResult.Errors.ErrorCode > 0)
                    {
                        return ResponseMessage(new HttpResponseMessage(HttpStatusCode.InternalServerError)
                        {
                            Content = new StringContent(
                                    JsonConvert.SerializeObject(new ErrorResponseJsonModel<int, string>(uploadCsvResult.Errors.ErrorCode, uploadCsvResult.Errors.Message)),
                                    Encoding.UTF8,
                                    "application/json"),
                            ReasonPhrase = uploadCsvResult.Errors.Message
                        });
                    }

                    // Upload failures whose code is not positive take the same generic fallback.
                    return InternalServerError(new Exception(uploadCsvResult.Errors.Message));
                }
                else
                {
                    // Without a usable CSV the action succeeds with the created material alone.
                    Logger.Instance.Info("No per layer slicing csv file supplied for material creation.");
                    return Ok(new SuccessResponseJsonModel<CreatedMaterial>
                        (createMaterialResult.Data));
                }
            }
            else
            {
                // A null result and a failed result are both logged and both end in a bare 500
                // with no error body.
                Logger.Instance.Error(createMaterialResult != null ?
                $"Failed at {nameof(_materialService.CreateMaterialAsync)} Ex:{createMaterialResult.Errors}" : $"Failed at {nameof(_materialService.CreateMaterialAsync)}");
            }

            return InternalServerError();
        }

        /// <summary>
        /// Uploads a user's CSV to users/{FirebaseId}/spec_overrides/{file name}; for example,
        /// FilePath C:\data\layers.csv with FirebaseId u1 becomes
        /// users/u1/spec_overrides/layers.csv. Csv2Json relies on this naming because it asks for
        /// the conversion by the same file name. Returns Success(true), or a Failed response
        /// carrying the upload's message and code.
        /// </summary>
        private async Task<GenericAPIResponse<bool>> UploadUserCsv(UploadPerLayerCsv uploadData, string accessToken)
        {
            // The profile is needed for its FirebaseId, which names the user's storage folder.
            UserProfile originUser = await _userService.GetUserProfileAsync(accessToken);
            if (originUser == null)
            {
                return GenericAPIResponse<bool>.Failed("Unable to get user profile.", Common.OriginConsts.OriginApiErrors.UserProfileInvalid);
            }

            // A new storage client is built per call, pointing at the P3 environment's bucket and
            // returning the caller's access token whenever the library asks for one.
            var storage = new FirebaseStorage(
                          _environmentService.GetEnvironmentModel(ConnectivityIssuer.P3).FirebaseBucketUrl,
                          new FirebaseStorageOptions
                          {
                              AuthTokenAsyncFactory = () => Task.FromResult(accessToken),
                              ThrowOnCancel = true
                          });
            // Only the file name is kept, so the local directory part of FilePath never reaches
            // storage.
            var cloudRoot = storage.Child("users").Child(originUser.FirebaseId).Child("spec_overrides").Child(Path.GetFileName(uploadData.FilePath));

            var uploadResult = await _uploadService.Upload(cloudRoot, uploadData, accessToken);
            if (uploadResult?.IsSuccess == true)
            {
                return GenericAPIResponse<bool>.Success(true);
            }
            else
            {
                Logger.Instance.Error(uploadResult != null ?
                   $"Failed at {nameof(_uploadService.Upload)} Ex:{uploadResult.Errors.Message}" : $"Failed at {nameof(_uploadService.Upload)}");
            }
            // When the upload returned null, the failure carries a null message and error code 0.
            return GenericAPIResponse<bool>.Failed(uploadResult?.Errors.Message, uploadResult?.Errors.ErrorCode ?? 0);
        }

        /// <summary>
        /// Uploads a material's per-layer CSV under the fixed object name specOverride.csv in
        /// users/{FirebaseId}/jobs/{Id}, so every upload for the same Id targets the same path.
        /// Unlike UploadUserCsv, it reads this.AccessToken itself rather than taking a token
        /// argument. Callers pass the DeprecatedFbId as Id when one exists.
        /// </summary>
        private async Task<GenericAPIResponse<bool>> UploadMaterialCsv(UploadMaterialPerLayerCsv uploadData)
        {
            UserProfile originUser = await _userService.GetUserProfileAsync(this.AccessToken);
            if (originUser == null)
            {
                return GenericAPIResponse<bool>.Failed("Unable to get user profile.", Common.OriginConsts.OriginApiErrors.UserProfileInvalid);
            }

            var storage = new FirebaseStorage(
                          _environmentService.GetEnvironmentModel(ConnectivityIssuer.P3).FirebaseBucketUrl,
                          new FirebaseStorageOptions
                          {
                              AuthTokenAsyncFactory = () => Task.FromResult(this.AccessToken),
                              ThrowOnCancel = true
                          });
            var cloudRoot = storage.Child("users").Child(originUser.FirebaseId).Child("jobs").Child(uploadData.Id).Child("specOverride.csv");

            // Only FilePath is carried into the generic upload model; the Id is already part of
            // the storage path and OwnerId is not used by the upload.
            var uploadCsvData = new UploadPerLayerCsv
            {
                FilePath = uploadData.FilePath
            };
            var uploadResult = await _uploadService.Upload(cloudRoot, uploadCsvData, AccessToken);
            if (uploadResult?.IsSuccess == true)
            {
                return GenericAPIResponse<bool>.Success(true);
            }
            else
            {
                Logger.Instance.Error(uploadResult != null ?
                    $"Failed at {nameof(_uploadService.Upload)} Ex:{uploadResult.Errors.Message}" : $"Failed at {nameof(_uploadService.Upload)}");
            }

            return GenericAPIResponse<bool>.Failed(uploadResult?.Errors.Message, uploadResult?.Errors.ErrorCode ?? 0);
        }

        /// <summary>
        /// Copy an existing readonly material to create a new readwrite material.
        /// </summary>
        /// <param name="materialData">Source data of type <see cref="CopyMaterial"/>.</param>
        /// <example>
        /// {
        ///     "id" : "38409BA2-2F29-4EC5-ABA7-B184B3B60DFA",
        ///     "NewMaterialName" : "Pump2L",
        ///     "ShareableWithOrg" : false
        /// }
        /// </example>
        /// <returns></returns>
        [HttpPost]
        [ValidateModel]
        [Route("copy")]
        public async Task<IHttpActionResult> Copy([FromBody] CopyMaterial materialData)
        {
            // A missing Id or NewMaterialName is logged and answered as a 500 carrying the
            // message, not as a 400.
            if (string.IsNullOrEmpty(materialData.Id))
            {
                var errorMessage = "Source material Id is either empty or missing";
                Logger.Instance.Error(errorMessage);
                return InternalServerError(new Exception(errorMessage));
            }

            if (string.IsNullOrEmpty(materialData.NewMaterialName))
            {
                var errorMessage = "New material name is either empty or missing";
                Logger.Instance.Error(errorMessage);
                return InternalServerError(new Exception(errorMessage));
            }

            var copyMaterialtResult = await _materialService.CopyMaterialAsync(materialData, AccessToken);
            if (copyMaterialtResult.IsSuccess)
            {
                return Ok(new SuccessResponseJsonModel<CopiedMaterial>
                    (copyMaterialtResult.Data));
            }
            else if (copyMaterialtResult.Errors.ErrorCode > 0)
            {
                // A positive code returns a JSON error body; any other failure returns a generic
                // 500 from the message.
                return ResponseMessage(new HttpResponseMessage(HttpStatusCode.InternalServerError)
                {
                    Content = new StringContent(
                                JsonConvert.SerializeObject(new ErrorResponseJsonModel<int, string>(copyMaterialtResult.Errors.ErrorCode, copyMaterialtResult.Errors.Message)),
                                Encoding.UTF8,
                                "application/json"),
                    ReasonPhrase = copyMaterialtResult.Errors.Message
                });
            }
            else
            {
                return InternalServerError(new Exception(copyMaterialtResult.Errors.Message));
            }
        }

        /// <summary>
        /// Converts a per-layer CSV to JSON in two steps: upload the local file to the user's
        /// spec_overrides folder, then ask the upload service to parse the stored file by name. The
        /// conversion is requested only if the upload succeeded.
        /// </summary>
        [HttpPost]
        [ValidateModel]
        [Route("csv2json")]
        public async Task<IHttpActionResult> Csv2Json([FromBody] UploadPerLayerCsv uploadData)
        {
            var uploadedResult = await UploadUserCsv(uploadData, AccessToken);
            if (!uploadedResult.IsSuccess)
            {
                if (uploadedResult.Errors.ErrorCode > 0)
                {
                    return ResponseMessage(new HttpResponseMessage(HttpStatusCode.InternalServerError)
                    {
                        Content = new StringContent(
                                JsonConvert.SerializeObject(new ErrorResponseJsonModel<int, string>(uploadedResult.Errors.ErrorCode, uploadedResult.Errors.Message)),
                                Encoding.UTF8,
                                "application/json"),
                        ReasonPhrase = uploadedResult.Errors.Message
                    });
                }
                else
                {
                    return InternalServerError(new Exception(uploadedResult.Errors.Message));
                }
            }

            // FileName must match the object name written by UploadUserCsv, which is why both take
            // Path.GetFileName of the same FilePath; CanDelete is set to true on every request.
            var requestData = new LayerOverridesAsJsonRequest
            {
                FileName = Path.GetFileName(uploadData.FilePath),
                CanDelete = true
            };
            var jsonResult = await _uploadService.GetCsvAsJson(requestData, AccessToken);
            if (jsonResult.IsSuccess)
            {
                return Ok(new SuccessResponseJsonModel<List<LayerOverrides>>
                    (jsonResult.Data.LayerOverrides));
            }
            else if (jsonResult.Errors.ErrorCode == -1 || jsonResult.Errors.ErrorCode > 0)
            {
                // Unlike the upload failure above, an error code of -1 is also returned as a JSON
                // body here; codes of 0 or below -1 go to the logged fallback.
                return ResponseMessage(new HttpResponseMessage(HttpStatusCode.InternalServerError)
                {
                    Content = new StringContent(
                                JsonConvert.SerializeObject(new ErrorResponseJsonModel<int, string>(jsonResult.Errors.ErrorCode, jsonResult.Errors.Message)),
                                Encoding.UTF8,
                                "application/json"),
                    ReasonPhrase = jsonResult.Errors.Message
                });
            }
            else
            {
                var errorMessage = $"Unable to get json from uploaded csv file. Error: {jsonResult.Errors.Message}";
                Logger.Instance.Error(errorMessage);
                return InternalServerError(new Exception(errorMessage));
            }
        }

        /// <summary>
        /// Upload material.
        /// </summary>
        /// <param name="uploadData">Source data of type <see cref="UploadMaterialPerLayerCsv"/>.</param>
        /// <returns>object</returns>
        [HttpPost]
        [ValidateModel]
        [OriginUserInjector("originUser")]
        [Route("upload/csv")]
        public async Task<IHttpActionResult> UploadCsv([FromBody] UploadMaterialPerLayerCsv uploadData,
            [BindingIgnore] UserProfile originUser)
        {
            // Read up front to decide the upload target: a local-cloud environment uses the
            // on-premise upload, and any other environment uploads to Firebase.
            var isUsingLocalCloud = _environmentService.GetEnvironmentModel(ConnectivityIssuer.P3).UseLocalCloud;

            // Rejects an empty path, a missing file, or any extension other than exactly ".csv"
            // (case-sensitive), all with the same message.
            if (string.IsNullOrEmpty(uploadData.FilePath) || !File.Exists(uploadData.FilePath) ||
                Path.GetExtension(uploadData.FilePath) != ".csv")
            {
                var errorMessage = $"'{uploadData.FilePath}' is either empty path or file not found";
                Logger.Instance.Error(errorMessage);
                return InternalServerError(new Exception(errorMessage));
            }

            // The target material must be among those returned for uploadData.MaterialIds; if it
            // is not, the request fails below with "doesn't exists".
            var getMaterials = await _materialService.GetAsync(this.AccessToken, uploadData.MaterialIds);
            if (getMaterials.IsSuccess == false)
            {
                var errorMessage = string.Format("Unable to get list of materials, invalid user token? {0}", getMaterials.Errors);
                Logger.Instance.Error(errorMessage);
                return InternalServerError(new Exception(errorMessage));
            }

            // Matching is by exact string equality on Id.
            var material = getMaterials.Data
                .FirstOrDefault(m => m.Id == uploadData.Id);
            if (material == null)
            {
                var errorMessage = $"Material {uploadData.Id} doesn't exists";
                Logger.Instance.Error(errorMessage);
                return InternalServerError(new Exception(errorMessage));
            }

            // Overwrites the request's Id, so from here on uploadData.Id may differ from
            // material.Id. The Firebase path uses uploadData.Id, while the on-premise upload and
            // the overrides update use material.Id.
            if (!string.IsNullOrEmpty(material.DeprecatedFbId))
            {
                uploadData.Id = material.DeprecatedFbId;
            }

            GenericAPIResponse<bool> uploadResult = null;
            // Example: with UseLocalCloud true the file goes to uploadOnPremiseLayerOverrides with
            // material.Id; with false it goes to
            // users/{FirebaseId}/jobs/{uploadData.Id}/specOverride.csv.
            if (isUsingLocalCloud)
            {
                uploadResult = await _uploadService.uploadOnPremiseLayerOverrides(uploadData.FilePath, material.Id, this.AccessToken);
            }
            else
            {
                uploadResult = await UploadMaterialCsv(uploadData);
            }
            if (!uploadResult.IsSuccess)
            {
                if (uploadResult.Errors.ErrorCode > 0)
                {
                    return ResponseMessage(new HttpResponseMessage(HttpStatusCode.InternalServerError)
                    {
                        Content = new StringContent(
                                JsonConvert.SerializeObject(new ErrorResponseJsonModel<int, string>(uploadResult.Errors.ErrorCode, uploadResult.Errors.Message)),
                                Encoding.UTF8,
                                "application/json"),
                        ReasonPhrase = uploadResult.Errors.Message
                    });
                }
                else
                {
                    return InternalServerError(new Exception(uploadResult.Errors.Message));
                }
            }

            // Runs only after a successful upload and identifies the material by its own Id.
            var updateOverridesResult = await _materialService.UpdateMaterialOverridesAsync(
                 new MaterialLayerOverrides
                 {
                     Id = material.Id
                 },
                this.AccessToken);
            if (updateOverridesResult.IsSuccess)
            {
                return Ok(new SuccessResponseJsonModel<UpdatedMaterialOverrides>
                    (updateOverridesResult.Data));
            }
            else
            {
                // Codes of -1 or above 0 are returned as JSON; any other code gets a fixed message
                // that is also logged.
                if (updateOverridesResult.Errors.ErrorCode == -1 || updateOverridesResult.Errors.ErrorCode > 0)
                {
                    return ResponseMessage(new HttpResponseMessage(HttpStatusCode.InternalServerError)
                    {
                        Content = new StringContent(
                                JsonConvert.SerializeObject(new ErrorResponseJsonModel<int, string>(updateOverridesResult.Errors.ErrorCode, updateOverridesResult.Errors.Message)),
                                Encoding.UTF8,
                                "application/json"),
                        ReasonPhrase = updateOverridesResult.Errors.Message
                    });
                }
                else
                {
                    var errorMessage = "Unable to update material layer overrides, check for duplicated layer??";
                    Logger.Instance.Error(errorMessage);
                    return InternalServerError(new Exception(errorMessage));
                }
            }
        }

        /// <summary>
        /// Clear material.
        /// </summary>
        /// <param name="model">Source data of type <see cref="ClearMaterialPerLayerCsv"/>.</param>
        /// <returns>object</returns>
        [HttpPut]
        [ValidateModel]
        [Route("clear/csv")]
        public async Task<IHttpActionResult> Clear([FromBody] ClearMaterialPerLayerCsv model)
        {
            // Clears overrides by Id alone. Any failure returns the same fixed message, and the
            // service's own error details are neither returned nor logged.
            var clearOverridesResult = await _materialService.ClearMaterialOverridesAsync(new MaterialLayerOverrides
            {
                Id = model.Id
            }, AccessToken);
            if (clearOverridesResult.IsSuccess)
            {
                return Ok(new SuccessResponseJsonModel<ClearedMaterialOverrides>
                                (clearOverridesResult.Data));
            }
            var errorMessage = "Unable to remove material layer overrides";
            Logger.Instance.Error(errorMessage);
            return InternalServerError(new Exception(errorMessage));
        }

        [HttpPut]
        [Route("")]
        [ValidateModel]
        public async Task<IHttpActionResult> Update([FromBody] UpdateMaterial model)
        {
            // Success returns the wrapped data; a null or failed result is logged with its Errors
            // and ends in a bare 500.
            GenericAPIResponse<UpdatedMaterial> updateMaterialResult = await _materialService.UpdateMaterialAsync(model, AccessToken);
            if (updateMaterialResult?.IsSuccess == true)
            {
                return Ok(new SuccessResponseJsonModel<UpdatedMaterial>
                    (updateMaterialResult.Data));
            }
            else
            {
                Logger.Instance.Error(updateMaterialResult != null ?
                    $"Failed at {nameof(_materialService.UpdateMaterialAsync)} Ex:{updateMaterialResult.Errors}" : $"Failed at {nameof(_materialService.UpdateMaterialAsync)}");
            }

            return InternalServerError();
        }

        [HttpPost]
        [OriginUserInjector("originUser")]
        [Route("get")]
        public async Task<IHttpActionResult> Get([FromBody] GetMaterialsRequest request,
            [BindingIgnore] UserProfile originUser)
        {

            // Returns whatever materials the service yields for request.MaterialIds; originUser is
            // injected but not read here.
            GenericAPIResponse<IEnumerable<Material>> materialGetResult = await _materialService.GetAsync(AccessToken, request.MaterialIds);
            if (materialGetResult?.IsSuccess == true)
            {
                return Ok(new SuccessResponseJsonModel<IEnumerable<Material>>
                    (materialGetResult.Data));
            }
            else
            {
                Logger.Instance.Error(materialGetResult != null ?
                    $"Failed at {nameof(_materialService.GetAsync)} Ex:{materialGetResult.Errors}" : $"Failed at {nameof(_materialService.GetAsync)}");
            }

            return InternalServerError();
        }

        [HttpGet]
        [Route("delete")]
        public async Task<IHttpActionResult> Delete([FromUri] string id)
        {
            // Deletion is exposed as a GET on api/origin/materials/delete?id=..., and the
            // service's bool result is returned on success.
            GenericAPIResponse<bool> deleteMaterialResult = await _materialService.DeleteAsync(id, AccessToken);
            if (deleteMaterialResult?.IsSuccess == true)
            {
                return Ok(new SuccessResponseJsonModel<bool>
                    (deleteMaterialResult.Data));
            }
            else
            {
                // The null-conditional on Errors lets a null result be logged as well.
                Logger.Instance.Error($"Failed at {nameof(_materialService.DeleteAsync)} Ex:{deleteMaterialResult?.Errors}");
            }

            return InternalServerError();
        }

        [HttpGet]
        [Route("share")]
        public async Task<IHttpActionResult> GetMaterialShares(string id)
        {
            // The id comes from the query string, because Web API binds simple parameters from the
            // URI by default.
            GenericAPIResponse<OriginMateralShares> result = await _materialService.GetSharesAsync(id, AccessToken);
            if (result?.IsSuccess == true)
            {
                return Ok(new SuccessResponseJsonModel<OriginMateralShares>
                    (result.Data));
            }
            else
            {
                Logger.Instance.Error($"Failed at {nameof(_materialService.GetSharesAsync)} Ex:{result?.Errors}");
            }

            return InternalServerError();
        }

        [HttpPost]
        [Route("share")]
        public async Task<IHttpActionResult> ShareMaterial(ShareMaterial model)
        {
            // As a complex type, the model binds from the request body by default; the service's
            // ShareMaterial is returned on success.
            GenericAPIResponse<ShareMaterial> result = await _materialService.ShareAsync(model, AccessToken);
            if (result?.IsSuccess == true)
            {
                return Ok(new SuccessResponseJsonModel<ShareMaterial>
                    (result.Data));
            }
            else
            {
                Logger.Instance.Error($"Failed at {nameof(_materialService.ShareAsync)} Ex:{result?.Errors}");
            }

            return InternalServerError();
        }

        [HttpGet]
        [Route("check")]
        public async Task<IHttpActionResult> IsMaterialNameUnique([FromUri]string name, string excludeMaterialId = null)
        {
            // excludeMaterialId is optional and is passed through as null when the query omits it.
            GenericAPIResponse<MaterialNameDataResponse> result = await _materialService.IsMaterialNameUnique(AccessToken, name, excludeMaterialId);
            if (result?.IsSuccess == true)
            {
                return Ok(new SuccessResponseJsonModel<MaterialNameDataResponse>
                    (result.Data));

            }
            Logger.Instance.Error($"Failed at {nameof(_materialService.IsMaterialNameUnique)} Ex:{result?.Errors}");

            return InternalServerError();
        }

        [HttpPost]
        [ValidateModel]
        [OriginUserInjector("originUser")]
        [Route("download/csv")]
        public async Task<IHttpActionResult> DownloadCsv([FromBody] DownloadMaterialCsvRequest downloadData,
            [BindingIgnore] UserProfile originUser)
        {
            // The request and token go straight to the download service; originUser is injected
            // but not used.
            var downloadResult = await _downloadService.DownloadMaterialCsv(downloadData, AccessToken);
            if (downloadResult?.IsSuccess == true)
            {
                return Ok(new SuccessResponseJsonModel<bool>
                    (downloadResult.Data));
            }
            else
            {
                // If downloadResult is null, both null-conditional comparisons are false, so a
                // null result takes the fixed-message branch rather than the JSON branch.
                if (downloadResult?.Errors.ErrorCode == -1 ||
                    downloadResult?.Errors.ErrorCode > 0)
                {
                    return ResponseMessage(new HttpResponseMessage(HttpStatusCode.InternalServerError)
                    {
                        Content = new StringContent(
                                JsonConvert.SerializeObject(new ErrorResponseJsonModel<int, string>(downloadResult.Errors.ErrorCode, downloadResult.Errors.Message)),
                                Encoding.UTF8,
                                "application/json"),
                        ReasonPhrase = downloadResult.Errors.Message
                    });
                }
                else
                {
                    var errorMessage = "Unable to download material layer overrides, check if it's already uploaded??";
                    Logger.Instance.Error(errorMessage);
                    return InternalServerError(new Exception(errorMessage));
                }
            }
        }

        [HttpPut]
        [Route("default/{id}")]
        public IHttpActionResult Default(string id)
        {
            // The only action here that answers 400: a null, empty or whitespace id is rejected
            // before the service is called.
            if (string.IsNullOrWhiteSpace(id))
            {
                return BadRequest("Material id is mandatory.");
            }

            // Unlike every other service call in this controller, SetAsDefault is synchronous and
            // receives no access token.
            GenericAPIResponse<bool> result = _materialService.SetAsDefault(id);
            if (result?.IsSuccess == true)
            {
                return Ok(new SuccessResponseJsonModel<bool>(result.Data));
            }

            // Errors?.Message lets a failed result without an Errors object still be logged.
            Logger.Instance.Error(result != null ?
                $"Failed at {nameof(_materialService.SetAsDefault)} Ex:{result.Errors?.Message}" : $"Failed at {nameof(_materialService.SetAsDefault)}");
            return InternalServerError();
        }
    }
}
