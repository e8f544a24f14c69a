/*
 * Exposes HTTP endpoints under api/origin/collections that pass collection reads, creation, moves
 * and deletion to the injected collection service, along with the access token held by the base
 * controller. Each action checks the service response's IsSuccess flag. On success it wraps the
 * payload in an anonymous object with a data property; otherwise it logs the service's Errors and
 * returns 500. Get, Create and Delete first reject a Type equal to the enum's default with 400, so
 * clients must send a non-zero collection type. Delete instead answers 200 with the success flag
 * itself.
 */
using ZaldeRio.Filters;
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;

namespace ZaldeRio.Controllers
{
    [RoutePrefix("api/origin/collections")]
    public class OriginCollectionsController : BaseOriginCloudApiController
    {
        private readonly IOriginUserService _originUserService;
        private readonly ICollectionService _collectionService;

        public OriginCollectionsController(IOriginUserService originUserService,
                                           ICollectionService collectionService)
        {
            // Both dependencies are required, so a missing registration fails when the controller
            // is built rather than on the first service call.
            _originUserService = originUserService ?? throw new System.ArgumentNullException(nameof(originUserService));
            _collectionService = collectionService ?? throw new System.ArgumentNullException(nameof(collectionService));
        }

        [HttpPost]
        [Route("get")]
        [OriginUserInjector("originUser")]
        public async Task<IHttpActionResult> Get([FromBody] GetCollections request,
                                                 [BindingIgnore] UserProfile originUser)
        {
            // default(OriginCollectionType) is the enum's zero value. A body that leaves Type out
            // binds to that same value, so an omitted type and an explicit zero are both rejected.
            if (request.Type == default(OriginCollectionType))
            {
                return BadRequest("Origin Collection type is mandatory parameter.");
            }

            var originCollectiontGenericResponse = await _collectionService.GetCollectionsAsync(request.MaterialCollectionIds, request.Type, AccessToken);

            if (originCollectiontGenericResponse.IsSuccess == true)
            {
                var responsedata = originCollectiontGenericResponse.Data;

                // Select is deferred, so each CollectionDTO is built when the Ok result is
                // serialized. A null Data yields data: null rather than an empty list.
                var originCollectionDTOs = responsedata?.Select(originCollection => new CollectionDTO(originCollection));
                return Ok(new { data = originCollectionDTOs });
            }
            return InternalServerError();
        }

        [HttpPost]
        [Route("")]
        [ValidateModel]
        public async Task<IHttpActionResult> Create([FromBody] CreateCollection model)
        {
            if (model.Type == default(OriginCollectionType))
            {
                return BadRequest("OriginCollestionType is mandatory parameter.");
            }

            var originCollectiontGenericResponse = await _collectionService.CreateAsync(model, AccessToken);

            // Success alone is not enough here. A successful response with null Data also falls
            // through to the logged 500.
            if (originCollectiontGenericResponse?.IsSuccess == true && originCollectiontGenericResponse.Data != null)
            {
                return Ok(new
                {
                    data = new CollectionDTO(originCollectiontGenericResponse.Data)
                });
            }

            global::Common.LoggerWrapper.Logger.Instance.Error(
                $"Failed at {nameof(_collectionService.CreateAsync)} Ex:{originCollectiontGenericResponse.Errors}");

            return InternalServerError();
        }

        [HttpPut]
        [Route("MoveToCollection")]
        public async Task<IHttpActionResult> MoveToCollection([FromUri] string id, [FromUri] string oldCollectionId, [FromUri] string newCollectionId, [FromUri] string contents)
        {
            // The four query-string values are forwarded as given, and response.Data is returned
            // as is, without mapping to a DTO.
            var response = await _collectionService.MoveToCollection(id, oldCollectionId, newCollectionId,contents, AccessToken);

            if (response?.IsSuccess == true)
            {
                return Ok(new
                {
                    data = response.Data
                });
            }
            global::Common.LoggerWrapper.Logger.Instance.Error(
                $"Failed at {nameof(_collectionService.MoveToCollection)} Ex:{response.Errors}");

            return InternalServerError();
        }
        [HttpPost]
        [Route("delete")]
        [ValidateModel]
        public async Task<IHttpActionResult> Delete([FromBody]DeleteCollection model)
        {
            if (model.Type == default(OriginCollectionType))
            {
                return BadRequest("OriginCollestionType is mandatory parameter.");
            }

            var originCollectiontGenericResponse = await _collectionService.DeleteAsync(model, AccessToken);

            // Only an explicit false is logged. A null response fails this comparison, so it skips
            // logging and reaches the Ok below.
            if (originCollectiontGenericResponse?.IsSuccess == false)
            {
                global::Common.LoggerWrapper.Logger.Instance.Error(
                $"Failed at {nameof(_collectionService.DeleteAsync)} Ex:{originCollectiontGenericResponse.Errors}");
            }

            // Returns 200 whatever the outcome; the body is true, false or null, so callers must
            // read it to learn whether the delete happened.
            return Ok(originCollectiontGenericResponse?.IsSuccess);
        }
    }
}
