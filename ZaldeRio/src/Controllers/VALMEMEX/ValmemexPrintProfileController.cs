/*
 * Manages print profiles for the calling user through IValmemexPrintProfileService. Successful
 * results are wrapped in GenericResponse; a failed or null result is logged and then handed to
 * CustomResponse. Reads pass the caller's user-entries filter to the service. Writes that target
 * existing profiles first re-read those ids through that filter and answer Unauthorized unless
 * every one comes back. Create carries no such check and sends the body straight to the service
 * after ValidateModel.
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
    [RoutePrefix("api/valmemex/profiles")]
    public class ValmemexPrintProfileController : BaseValmemexApiController
    {
        private readonly IValmemexPrintProfileService _printProfileService;

        public ValmemexPrintProfileController(IValmemexPrintProfileService printProfilesService)
        {

            // The service is required, so a missing registration fails when the controller is
            // constructed rather than on the first request.
            _printProfileService = printProfilesService ?? throw new ArgumentNullException(nameof(printProfilesService));
        }

        [HttpGet]
        [Route]
        public IHttpActionResult Get(string[] printProfileIds)
        {
            // printProfileIds is forwarded unchanged together with the filter built from
            // IntUserId, so which profiles are returned is decided by the service.
            var result = _printProfileService.GetPrintProfiles(printProfileIds, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId));
            if (result?.IsSuccess == true)
            {
                return Ok(new GenericResponse<GetPrintProfilesFullResponse>(result.Data));
            }
            // When result is null the message omits the error text, so the null case does not read
            // Errors.
            Logger.Instance.Error(result != null ? $"Failed at GetPrintProfiles Ex:{result.Errors.Message}" : "Failed at GetPrintProfiles");
            return CustomResponse(result);
        }
        
        [HttpPost]
        [Route]
        [ValidateModel]
        public IHttpActionResult Create([FromBody]CreatePrintProfile printProfilesData)
        {
            var result = _printProfileService.CreateProfile(printProfilesData);
            if (result?.IsSuccess == true)
            {
                return Ok(new GenericResponse<GetPrintProfilesResponse>(result.Data));
            }
            Logger.Instance.Error(result != null ? $"Failed at CreateProfile Ex:{result.Errors.Message}" : "Failed at CreateProfile");
            return CustomResponse(result);
        }
        [HttpPut]
        [Route]
        [ValidateModel]
        public IHttpActionResult Update([FromBody]UpdatePrintProfile model)
        {
            // The owner id claimed in the body must match the caller before anything is read or
            // written.
            if (model.Profile?.Owner.UserId != IntUserId)
            {
                Logger.Instance.Error($"Unauthorized Access Attempt. User Id - {IntUserId}");
                return Unauthorized();
            }
            // The body's owner field is not relied on alone: the stored profile is fetched through
            // the caller's filter, and if that id is not returned the update is refused. This way
            // a profile that exists but is not returned for this user cannot be overwritten.
            var storedProfiles = _printProfileService.GetPrintProfiles(new[] { model.Profile.Id }, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId))
                ?.Data?.Profiles;
            if (storedProfiles == null || !storedProfiles.Any(profile => profile.Id == model.Profile.Id))
            {
                Logger.Instance.Error($"Unauthorized Access Attempt. User Id - {IntUserId}");
                return Unauthorized();
            }
            var result = _printProfileService.UpdateProfiles(model.Profile);
            if (result?.IsSuccess == true)
            {
                return Ok(new GenericResponse<GetPrintProfileResponse>(result.Data));
            }
            Logger.Instance.Error(result != null ? $"Failed at UpdateProfiles Ex:{result.Errors.Message}" : "Failed at UpdateProfiles");
            return CustomResponse(result);
        }

        [HttpDelete]
        [Route]
        [ValidateModel]
        public IHttpActionResult Delete(string[] printProfileIds, bool includeLinked = true)
        {
            // Only a null array gets BadRequest; an empty array passes here and is refused as
            // Unauthorized below.
            if (printProfileIds == null)
            {
                return BadRequest($"Parameter string[] {nameof(printProfileIds)} is mandatory.");
            }

            var userPrintProfilesIds = _printProfileService.GetPrintProfiles(printProfileIds, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId))
                ?.Data?.Profiles?.Select(profile => profile.Id);
            // Every requested id must come back from the filtered lookup. For example, asking for
            // "a" and "b" when only "a" is returned fails on "b", and the whole request is refused
            // with nothing deleted.
            if (userPrintProfilesIds == null
                || printProfileIds.Length == 0
                || printProfileIds.Any(id => !userPrintProfilesIds.Contains(id)))
            {
                Logger.Instance.Error($"Unauthorized Access Attempt. User Id - {IntUserId}");
                return Unauthorized();
            }

            // includeLinked defaults to true when the caller omits it and is passed through to the
            // service unchanged.
            var result = _printProfileService.DeleteProfiles(printProfileIds, includeLinked);
            if (result?.IsSuccess == true)
            {
                return Ok(new GenericResponse<GetPrintProfilesResponse>(result.Data));
            }
            Logger.Instance.Error(result != null ? $"Failed at DeleteProfiles Ex:{result.Errors.Message}" : "Failed at DeleteProfiles");
            return CustomResponse(result);
        }

        [HttpPut]
        [Route("default/{id}")]
        public IHttpActionResult Default(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return BadRequest($"Print Profile id is mandatory.");
            }

            // As with Update, the id must be returned by the filtered lookup before SetAsDefault
            // runs, because the service call itself takes only the id.
            var storedProfiles = _printProfileService.GetPrintProfiles(new[] { id }, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId))
                ?.Data?.Profiles;
            if (storedProfiles == null || !storedProfiles.Any(profile => profile.Id == id))
            {
                Logger.Instance.Error($"Unauthorized Access Attempt. User Id - {IntUserId}");
                return Unauthorized();
            }

            var result = _printProfileService.SetAsDefault(id);
            if (result?.IsSuccess == true)
            {
                return Ok(new GenericResponse<bool>(result.Data));
            }
            Logger.Instance.Error(result != null ? $"Failed at SetAsDefault Ex:{result.Errors.Message}" : "Failed at SetAsDefault");
            return CustomResponse(result);
        }
    }
}
