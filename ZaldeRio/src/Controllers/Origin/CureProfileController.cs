/*
 * Exposes create, read, update and delete operations for cure profiles at api/origin/cure-profiles
 * and forwards each one to ICureProfileService with the caller's access token. Every action has
 * the same shape. It awaits the service, logs and returns 500 when the response is missing or not
 * successful, and otherwise returns 200 with the response's Data. Apart from the ValidateModel
 * filter on create and update, the controller does no checking of its own. Its only state is the
 * injected service.
 */
namespace ZaldeRio.Controllers.Origin
{
    using System;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;
    using System.Web;
    using System.Web.Http;
    using global::Common.LoggerWrapper;
    using Filters;
    using Interfaces;
    using Models.Origin.CureProfile;
    using Newtonsoft.Json;
    using ZaldeRio.Models;

    [RoutePrefix("api/origin/cure-profiles")]
    public class CureProfileController : BaseOriginCloudApiController
    {
        /// <summary>
        /// Set once by the constructor, which rejects null, so it is never null inside an action.
        /// </summary>
        private readonly ICureProfileService _cureProfileService;

        public CureProfileController(ICureProfileService cureProfileService)
        {
            _cureProfileService = cureProfileService ?? throw new ArgumentNullException(nameof(ICureProfileService));
        }

        /// <summary>
        /// Creates a new cure profile for a cure unit.
        /// </summary>
        /// <param name="cureProfileCreationData">The cure profile to create, this supports differing material overrides based on the type of cure unit.</param>
        /// <returns>The Created cure profile ID.</returns>
        [HttpPost]
        [Route("")]
        [ValidateModel]
        public async Task<IHttpActionResult> Create([FromBody] CureProfileCreationData cureProfileCreationData)
        {
            // AccessToken is inherited from BaseOriginCloudApiController and passed through
            // unchanged.
            var response = await _cureProfileService.CreateCureProfileAsync(
                cureProfileCreationData.CureUnitId,
                cureProfileCreationData.MaterialId,
                cureProfileCreationData.Overrides,
                AccessToken);

            // Because of the null-conditional, a null response and an unsuccessful one take the
            // same path, since neither equals true.
            if (response?.IsSuccess != true)
            {
                Logger.Instance.Error(response != null
                    ? $"Failed at {nameof(_cureProfileService.CreateCureProfileAsync)}: {response.Errors}—{response.Errors.Message}."
                    : $"Failed at {nameof(_cureProfileService.CreateCureProfileAsync)}.");
                return InternalServerError();
            }

            // The anonymous object puts the payload under a Data property, so the JSON body is
            // {"Data": ...} and not the bare value.
            return Ok(new { response.Data });
        }

        /// <summary>
        /// Updates an existing cure profile.
        /// </summary>
        /// <param name="cureProfileUpdateData">The cure profile update data.</param>
        /// <returns>The update cure profile data response.</returns>
        [HttpPut]
        [Route("")]
        [ValidateModel]
        public async Task<IHttpActionResult> Update([FromBody] CureProfileUpdateData cureProfileUpdateData)
        {
            // Only the ID and the overrides are sent; the cure unit and material are not part of
            // an update.
            var response = await _cureProfileService.UpdateCureProfileAsync(
                cureProfileUpdateData.Id,
                cureProfileUpdateData.Overrides,
                AccessToken);

            if (response?.IsSuccess != true)
            {
                Logger.Instance.Error(response != null
                    ? $"Failed at {nameof(_cureProfileService.UpdateCureProfileAsync)}: {response.Errors}—{response.Errors.Message}."
                    : $"Failed at {nameof(_cureProfileService.UpdateCureProfileAsync)}.");
                return InternalServerError();
            }

            return Ok(new { response.Data });
        }

        /// <summary>
        /// Gets an existing cure profile.
        /// </summary>
        /// <param name="id">The cure profile identifier.</param>
        /// <returns>The cure profile.</returns>
        [HttpGet]
        [Route("")]
        public async Task<IHttpActionResult> Get(string id)
        {
            // This action shares the empty route with Create, Update and Delete, and the GET verb
            // selects it; id binds from the query string because the route template has no id
            // segment.
            var response = await _cureProfileService.GetCureProfileAsync(
                id,
                AccessToken);

            if (response?.IsSuccess != true)
            {
                Logger.Instance.Error(response != null
                    ? $"Failed at {nameof(_cureProfileService.GetCureProfileAsync)}: {response.Errors}—{response.Errors.Message}."
                    : $"Failed at {nameof(_cureProfileService.GetCureProfileAsync)}.");
                return InternalServerError();
            }

            return Ok(new { response.Data });
        }

        /// <summary>
        /// Gets multiple cure profiles.
        /// </summary>
        /// <param name="ids">The cure profile identifiers.</param>
        /// <returns>The cure profiles.</returns>
        [HttpPost]
        [Route("get")]
        public async Task<IHttpActionResult> GetMultiple([FromBody]string[] ids)
        {
            // Uses POST on the get sub-route so the ID array can bind from the request body
            // through FromBody.
            var result = await _cureProfileService.GetCureProfilesAsync(
                ids,
                AccessToken);

            if (result?.IsSuccess != true)
            {
                Logger.Instance.Error(result != null
                    ? $"Failed at {nameof(_cureProfileService.GetCureProfilesAsync)}: {result.Errors}—{result.Errors.Message}."
                    : $"Failed at {nameof(_cureProfileService.GetCureProfilesAsync)}.");
                return InternalServerError();
            }

            return Ok(new { result.Data });
        }

        /// <summary>
        /// Deletes a cure profile.
        /// </summary>
        /// <param name="id">The cure profile to delete.</param>
        /// <returns>The delete response.</returns>
        [HttpDelete]
        [Route("")]
        public async Task<IHttpActionResult> Delete(string id)
        {
            // Binds id the same way as Get; on the shared route, only the DELETE verb sets this
            // action apart.
            var response = await _cureProfileService.DeleteCureProfileAsync(
                id,
                AccessToken);

            if (response?.IsSuccess != true)
            {
                Logger.Instance.Error(response != null
                    ? $"Failed at {nameof(_cureProfileService.DeleteCureProfileAsync)}: {response.Errors}—{response.Errors.Message}."
                    : $"Failed at {nameof(_cureProfileService.DeleteCureProfileAsync)}.");
                return InternalServerError();
            }

            return Ok(new { response.Data });
        }
    }
}
