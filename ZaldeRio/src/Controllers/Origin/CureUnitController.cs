/*
 * Exposes cure-unit operations at api/origin/cure-units. Each request goes to ICureUnitService
 * with the caller's access token, and the result becomes an HTTP response. A failed or missing
 * response is logged and becomes a 500 with no body detail; a successful one returns 200 with the
 * payload wrapped under Data. Setting a default unit is the only synchronous action and the only
 * one that sends no access token. The controller holds nothing but the injected service.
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
    using Models.Origin.CureUnit;
    using Newtonsoft.Json;
    using ZaldeRio.Models;

    [RoutePrefix("api/origin/cure-units")]
    public class CureUnitController : BaseOriginCloudApiController
    {
        private readonly ICureUnitService _cureUnitService;

        public CureUnitController(ICureUnitService cureUnitService)
        {
            // Rejects a null service at construction; the exception reports the interface name as
            // its parameter name.
            _cureUnitService = cureUnitService ?? throw new ArgumentNullException(nameof(ICureUnitService));
        }

        /// <summary>
        /// Creates a new cure unit for the current user.
        /// </summary>
        /// <param name="cureUnitCreationData">The cure unit to create.</param>
        /// <returns>The created cure unit identifier.</returns>
        [HttpPost]
        [Route("")]
        [ValidateModel]
        public async Task<IHttpActionResult> Create([FromBody] CureUnitCreationData cureUnitCreationData)
        {
            // Only Name and Published from the body reach the service.
            var response = await _cureUnitService.CreateCureUnitAsync(
                cureUnitCreationData.Name,
                cureUnitCreationData.Published,
                AccessToken);

            // Passes only for a non-null response whose IsSuccess is true; anything else is logged
            // and returns an empty 500.
            if (response?.IsSuccess != true)
            {
                Logger.Instance.Error(response != null
                    ? $"Failed at {nameof(_cureUnitService.CreateCureUnitAsync)}: {response.Errors}—{response.Errors.Message}."
                    : $"Failed at {nameof(_cureUnitService.CreateCureUnitAsync)}.");
                return InternalServerError();
            }

            return Ok(new { response.Data });
        }

        /// <summary>
        /// Updates the specified cure unit.
        /// </summary>
        /// <param name="cureUnitUpdateData">The cure unit update data.</param>
        /// <returns>The update cure unit response.</returns>
        [HttpPut]
        [Route("")]
        [ValidateModel]
        public async Task<IHttpActionResult> Update([FromBody] CureUnitUpdateData cureUnitUpdateData)
        {
            // Only the ID and name from the body are sent, so Published cannot be changed through
            // this action.
            var response = await _cureUnitService.UpdateCureUnitAsync(
                cureUnitUpdateData.Id,
                cureUnitUpdateData.Name,
                AccessToken);

            if (response?.IsSuccess != true)
            {
                Logger.Instance.Error(response != null
                    ? $"Failed at {nameof(_cureUnitService.UpdateCureUnitAsync)}: {response.Errors}—{response.Errors.Message}."
                    : $"Failed at {nameof(_cureUnitService.UpdateCureUnitAsync)}.");
                return InternalServerError();
            }

            return Ok(new { response.Data });
        }

        /// <summary>
        /// Gets the current user's cure units.
        /// </summary>
        /// <returns>The cure units.</returns>
        [HttpGet]
        [Route("")]
        public async Task<IHttpActionResult> GetMultipleForUser()
        {
            // This action and Get both use GET on the empty route; Web API picks Get when an id
            // query value is present and this parameterless action when there is none.
            var response = await _cureUnitService.GetUserCureUnitsAsync(AccessToken);

            if (response?.IsSuccess != true)
            {
                Logger.Instance.Error(response != null
                    ? $"Failed at {nameof(_cureUnitService.GetUserCureUnitsAsync)}: {response.Errors}—{response.Errors.Message}."
                    : $"Failed at {nameof(_cureUnitService.GetUserCureUnitsAsync)}.");
                return InternalServerError();
            }

            return Ok(new { response.Data });
        }

        /// <summary>
        /// Gets the specified cure unit.
        /// </summary>
        /// <param name="id">The cure unit identifier.</param>
        /// <returns>The cure unit.</returns>
        [HttpGet]
        [Route("")]
        public async Task<IHttpActionResult> Get(string id)
        {
            var response = await _cureUnitService.GetCureUnitAsync(
                id,
                AccessToken);

            if (response?.IsSuccess != true)
            {
                Logger.Instance.Error(response != null
                    ? $"Failed at {nameof(_cureUnitService.GetCureUnitAsync)}: {response.Errors}—{response.Errors.Message}."
                    : $"Failed at {nameof(_cureUnitService.GetCureUnitAsync)}.");
                return InternalServerError();
            }

            return Ok(new { response.Data });
        }

        /// <summary>
        /// Gets multiple cure units.
        /// </summary>
        /// <param name="ids">The cure unit identifiers.</param>
        /// <returns>The cure units.</returns>
        [HttpPost]
        [Route("get")]
        [ValidateModel]
        public async Task<IHttpActionResult> GetMultiple([FromBody]string[] ids)
        {
            // POST lets the ID array bind from the body; the array goes to the service as it
            // arrives, including when it is empty.
            var result = await _cureUnitService.GetCureUnitsAsync(
                ids,
                AccessToken);

            if (result?.IsSuccess != true)
            {
                Logger.Instance.Error(result != null
                    ? $"Failed at {nameof(_cureUnitService.GetCureUnitsAsync)}: {result.Errors}—{result.Errors.Message}."
                    : $"Failed at {nameof(_cureUnitService.GetCureUnitsAsync)}.");
                return InternalServerError();
            }

            return Ok(new { result.Data });
        }

        /// <summary>
        /// Deletes a cure unit.
        /// </summary>
        /// <param name="id">The cure unit to delete.</param>
        /// <returns>The delete response.</returns>
        [HttpDelete]
        [Route("")]
        public async Task<IHttpActionResult> Delete(string id)
        {
            // Binds id from the query string like Get; on the shared route, only the DELETE verb
            // sets this action apart.
            var response = await _cureUnitService.DeleteCureUnitAsync(
                id,
                AccessToken);

            if (response?.IsSuccess != true)
            {
                Logger.Instance.Error(response != null
                    ? $"Failed at {nameof(_cureUnitService.DeleteCureUnitAsync)}: {response.Errors}—{response.Errors.Message}."
                    : $"Failed at {nameof(_cureUnitService.DeleteCureUnitAsync)}.");
                return InternalServerError();
            }

            return Ok(new { response.Data });
        }

        /// <summary>
        /// Sets a cure unit profile as the default profile.
        /// </summary>
        /// <param name="id">The cure unit to set as default.</param>
        /// <returns>The set as default response.</returns>
        [HttpPut]
        [Route("setAsDefault")]
        public IHttpActionResult SetAsDefault(string id)
        {
            // Unlike the other actions, this one is synchronous and sends no access token; id
            // binds from the query string of the PUT to setAsDefault.
            var response = _cureUnitService.SetAsDefaultCureUnit(
                id);

            if (response?.IsSuccess != true)
            {
                // Builds the log text by passing Errors to string.Join with commas, not by reading
                // Errors.Message; a null response or null Errors gives the plain message.
                string errMsg = response?.Errors != null ? "Failed at SetAsDefaultCureUnit: " + string.Join(", ", response.Errors) : $"Failed at SetAsDefaultCureUnit.";
                Logger.Instance.Error(errMsg);
                return InternalServerError();
            }

            return Ok(new { response.Data });
        }
    }
}
