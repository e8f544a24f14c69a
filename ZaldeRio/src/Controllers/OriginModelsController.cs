/*
 * Handles model uploads under api/origin/models. It first resolves a default model collection from
 * the request's collection ids. It then adds the model file to that collection through
 * IModelService, using the caller's profile, the P3 Firebase bucket URL and the access token. A
 * failed or empty collection lookup stops the request with a bare 500 before any upload.
 */
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using Common.LoggerWrapper;
using ZaldeRio.Filters;
using Newtonsoft.Json;
using System.Text;

namespace ZaldeRio.Controllers
{
    [RoutePrefix("api/origin/models")]
    public class OriginModelsController : BaseOriginCloudApiController
    {
        private readonly IModelService _modelService;
        private readonly ICollectionService _collectionService;
        private readonly IEnvironmentService _environmentService;
        /// <summary>
        /// All three services are required; a null argument throws ArgumentNullException at
        /// construction.
        /// </summary>
        public OriginModelsController(IModelService modelService, ICollectionService collectionService, IEnvironmentService environmentService) : base()
        {
            _modelService = modelService ?? throw new ArgumentNullException(nameof(modelService));
            _collectionService = collectionService ?? throw new ArgumentNullException(nameof(collectionService));
            _environmentService = environmentService ?? throw new ArgumentNullException(nameof(environmentService));
        }


        [HttpPost]
        [ValidateModel]
        [OriginUserInjector("originUser")]
        [Route("")]
        public async Task<IHttpActionResult> UploadModel([FromBody] ModelData request,
            [BindingIgnore] UserProfile originUser)
        {
            // A failed result and a successful one with null Data both stop here, because the
            // collection Id is needed below.
            var getCollectionResult = await _collectionService.GetDefualtModelCollectionAsync(request.ModelCollectionIds, this.AccessToken);
            if (getCollectionResult.IsSuccess == false || getCollectionResult.Data == null)
            {
                Logger.Instance.Error($"Failed at {nameof(_collectionService.GetDefualtModelCollectionAsync)} Ex:{getCollectionResult.Errors}");
                return InternalServerError();
            }

            string firebaseUrl = _environmentService.GetEnvironmentModel(ConnectivityIssuer.P3).FirebaseBucketUrl;
            string defaultCollectionId = getCollectionResult.Data.Id;
            // Reads originUser's Id and FirebaseId, so this action depends on the
            // OriginUserInjector attribute having supplied the profile.
            var result = await _modelService.AddModelAsync(defaultCollectionId,
                               request.FileName,
                               request.FilePath,
                               request.Volume,
                               originUser.Id,
                               originUser.FirebaseId,
                               firebaseUrl,
                               AccessToken);
            if (result.IsSuccess)
            {
                // Success is wrapped in SuccessDataResponseJsonModel, not the
                // SuccessResponseJsonModel used by the materials and printers controllers.
                return Ok(new SuccessDataResponseJsonModel<string>(result?.Data));
            }
            else if (result.Errors.ErrorCode > 0)
            {
                // A positive error code is returned as a JSON body; other failures are logged and
                // fall through to a bare 500.
                return ResponseMessage(new HttpResponseMessage(HttpStatusCode.InternalServerError)
                {
                    Content = new StringContent(
                                    JsonConvert.SerializeObject(new ErrorResponseJsonModel<int, string>(result.Errors.ErrorCode, result.Errors.Message)),
                                    Encoding.UTF8,
                                    "application/json"),
                    ReasonPhrase = result.Errors.Message
                });

            }
            else
            {
                Logger.Instance.Error($"Failed at {nameof(_modelService.AddModelAsync)} Ex:{result.Errors}");
            }

            return InternalServerError();
        }
    }
}
