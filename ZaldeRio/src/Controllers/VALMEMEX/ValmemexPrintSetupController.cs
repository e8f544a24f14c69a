/*
 * Handles listing, creation, change, removal and default selection of print setups through
 * IValmemexPrintSetupService. Every successful call is wrapped in GenericResponse. A failed or
 * null result is logged with its error message when present and returned via CustomResponse.
 * Update, Delete and Default look the target ids up with the filter from
 * ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId) before changing anything. Get applies the
 * same filter, while Create relies only on ValidateModel.
 */
using System;
using System.Linq;
using System.Web.Http;
using Common.LoggerWrapper;
using ZaldeRio.Filters;
using ZaldeRio.Interfaces.VALMEMEX;
using ZaldeRio.Models.VALMEMEX;

namespace ZaldeRio.Controllers.VALMEMEX
{
    [RoutePrefix("api/valmemex/printSetup")]
    public class ValmemexPrintSetupController : BaseValmemexApiController
    {
        private readonly IValmemexPrintSetupService _printSetupService;

        public ValmemexPrintSetupController(IValmemexPrintSetupService printSetupService)
        {

            // Fails fast when no service is supplied.
            _printSetupService = printSetupService ?? throw new ArgumentNullException(nameof(printSetupService));
        }

        [HttpGet]
        [Route]
        public IHttpActionResult Get(string[] printSetupIds)
        {
            // A null result from the service is caught by the ?. test below, so it reaches the
            // error branch instead of throwing.
            var result = _printSetupService.GetPrintSetups(printSetupIds, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId));
            if (result?.IsSuccess == true)
            {
                return Ok(new GenericResponse<GetPrintSetupsFullResponse>(result.Data));
            }
            Logger.Instance.Error(result != null ? $"Failed at GetPrintSetups Ex:{result.Errors.Message}" : "Failed at GetPrintSetups");
            return CustomResponse(result);
        }
        
        [HttpPost]
        [Route]
        [ValidateModel]
        public IHttpActionResult Create([FromBody]CreatePrintSetup printSetupsData)
        {
            var result = _printSetupService.CreatePrintSetups(printSetupsData);
            if (result?.IsSuccess == true)
            {
                return Ok(new GenericResponse<GetPrintSetupsResponse>(result.Data));
            }
            Logger.Instance.Error(result != null ? $"Failed at CreatePrintSetups Ex:{result.Errors.Message}" : "Failed at CreatePrintSetups");
            return CustomResponse(result);
        }
        [HttpPut]
        [Route]
        [ValidateModel]
        public IHttpActionResult Update([FromBody]UpdatePrintSetup model)
        {
            // Two checks guard an update. The owner id in the body must be the caller's, and then
            // the stored setup must be found through the caller's filter; if either fails, the
            // attempt is logged and Unauthorized is returned.
            if (model.PrintSetup?.Owner.UserId != IntUserId)
            {
                Logger.Instance.Error($"Unauthorized Access Attempt. User Id - {IntUserId}");
                return Unauthorized();
            }
            // Only the single id from the body is queried, and the result is scanned for an exact
            // id match rather than merely being non-empty.
            var storedSetups = _printSetupService.GetPrintSetups(new[] { model.PrintSetup.Id }, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId))
                ?.Data?.PrintSetups;
            if (storedSetups == null || !storedSetups.Any(setup => setup.Id == model.PrintSetup.Id))
            {
                Logger.Instance.Error($"Unauthorized Access Attempt. User Id - {IntUserId}");
                return Unauthorized();
            }
            var result = _printSetupService.UpdatePrintSetup(model.PrintSetup);
            if (result?.IsSuccess == true)
            {
                return Ok(new GenericResponse<GetPrintSetupResponse>(result.Data));
            }
            Logger.Instance.Error(result != null ? $"Failed at UpdatePrintSetup Ex:{result.Errors.Message}" : "Failed at UpdatePrintSetup");
            return CustomResponse(result);
        }

        [HttpDelete]
        [Route]
        [ValidateModel]
        public IHttpActionResult Delete(string[] printSetupIds)
        {
            // Null is a BadRequest, but an empty array is treated as Unauthorized by the length
            // test further down.
            if (printSetupIds == null)
            {
                return BadRequest($"Parameter string[] {nameof(printSetupIds)} is mandatory.");
            }

            var userSetupsIds = _printSetupService.GetPrintSetups(printSetupIds, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId))
                ?.Data?.PrintSetups?.Select(setup => setup.Id);
            // Each requested id has to appear among those returned. One unreturned id, or a
            // missing Data or PrintSetups, rejects the whole batch before DeletePrintSetups is
            // called.
            if (userSetupsIds == null
                || printSetupIds.Length == 0
                || printSetupIds.Any(id => !userSetupsIds.Contains(id)))
            {
                Logger.Instance.Error($"Unauthorized Access Attempt. User Id - {IntUserId}");
                return Unauthorized();
            }

            var result = _printSetupService.DeletePrintSetups(printSetupIds);
            if (result?.IsSuccess == true)
            {
                // The delete response uses GetPrintSetupsFullResponse, the same type Get returns,
                // while Create returns GetPrintSetupsResponse.
                return Ok(new GenericResponse<GetPrintSetupsFullResponse>(result.Data));
            }
            Logger.Instance.Error(result != null ? $"Failed at DeletePrintSetups Ex:{result.Errors.Message}" : "Failed at DeletePrintSetups");
            return CustomResponse(result);
        }

        [HttpPut]
        [Route("default/{id}")]
        public IHttpActionResult Default(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return BadRequest($"Print Setup id is mandatory.");
            }

            // SetAsDefault receives only the id, so ownership is settled here by requiring the
            // filtered lookup to return that id.
            var ownedSetups = _printSetupService.GetPrintSetups(new[] { id }, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId))
                ?.Data?.PrintSetups;
            if (ownedSetups == null || !ownedSetups.Any(setup => setup.Id == id))
            {
                Logger.Instance.Error($"Unauthorized Access Attempt. User Id - {IntUserId}");
                return Unauthorized();
            }

            var result = _printSetupService.SetAsDefault(id);
            if (result?.IsSuccess == true)
            {
                return Ok(new GenericResponse<bool>(result.Data));
            }
            Logger.Instance.Error(result != null ? $"Failed at SetAsDefault Ex:{result.Errors.Message}" : "Failed at SetAsDefault");
            return CustomResponse(result);
        }
    }
}
