using System;
using System.Collections.Generic;
using System.Web.Http;
using Common.LoggerWrapper;
using ZaldeRio.Filters;
using ZaldeRio.Interfaces;
using ZaldeRio.Models.VALMEMEX;
using ZaldeRio.Models.Support;

namespace ZaldeRio.Controllers.VALMEMEX
{
    /// <summary>
    /// APIs for handling profiles and stuff
    /// </summary>
    [RoutePrefix("api/support")]
    public class SupportController : BaseCommonApiController
    {
        protected readonly ISupportProfileService supportProfilesService;

        /// <summary>
        /// VALMEMEX SupportController
        /// </summary>
        public SupportController(ISupportProfileService repository)
        {
            if (repository == null)
            {
                throw new ArgumentNullException(nameof(repository));
            }

            this.supportProfilesService = repository;
        }

        /// <summary>
        /// Adding new support profile
        /// </summary>
        /// <param name="profile">support profile details</param>
        /// <returns>
        ///     200 OK
        ///     400 BAD REQUEST if data is null.
        ///     500 INTERNAL SERVER ERROR if anything failed
        /// </returns>
        [HttpPost]
        [Route]
        public IHttpActionResult Create([FromBody] SupportProfile profile)
        {
            if (profile == null)
            {
                return BadRequest("Missing mandatory parameterprofile");
            }

            var result = supportProfilesService.Add(profile, UserId, Plugin);
            if (result?.IsSuccess == true)
            {
                return Ok(new GenericResponse<SupportProfile>(result.Data));
            }

            this.ErrorLog(result, nameof(supportProfilesService.Add));
            return ErrorResponse<SupportProfile>(result);

        }

        /// <summary>
        /// Returns all profiles for requested plugin
        /// </summary>
        /// <returns>
        ///     200 OK
        ///     500 INTERNAL SERVER ERROR if anything failed
        /// </returns>
        [HttpGet]
        [Route]
        public IHttpActionResult GetAll()
        {
            var result = supportProfilesService.GetAll(Plugin, null);
            if (result.IsSuccess)
            {
                return Ok(new GenericResponse<IEnumerable<SupportProfile>>(result.Data));
            }

            this.ErrorLog(result, nameof(supportProfilesService.GetAll));
            return ErrorResponse<IEnumerable<SupportProfile>>(result);
        }

        /// <summary>
        /// Updates given profile
        /// </summary>
        /// <param name="profile">New data for given profile</param>
        /// <returns>
        ///  200 OK
        ///  400 BAD REQUEST if data is null or data doesn't have correct ID in it.
        ///  500 INTERNAL SERVER ERROR if anything failed
        /// </returns>
        [HttpPut]
        [Route]
        public IHttpActionResult Update([FromBody] SupportProfile profile)
        {
            if (profile == null)
            {
                return BadRequest("Missing mandatory parameter: profile");
            }

            if (string.IsNullOrWhiteSpace(profile.Id))
            {
                return BadRequest("Missing mandatory parameter: profile ID");
            }

            var result = supportProfilesService.Update(profile, UserId, Plugin);

            if (result.IsSuccess)
            {
                return Ok();
            }

            this.ErrorLog(result, nameof(supportProfilesService.Update));
            return ErrorResponse<bool>(result);
        }

        /// <summary>
        /// Deletes given profile
        /// </summary>
        /// <param name="ids">ID of profile that should be deleted</param>
        /// <returns>
        ///  200 OK
        ///  400 BAD REQUEST if given id is null or empty or doesn't exists in DB
        ///  500 INTERNAL SERVER ERROR if something failed
        /// </returns>
        [HttpDelete]
        [Route]
        public IHttpActionResult Delete([FromBody] string[] ids)
        {
            if (ids == null || ids.Length == 0)
            {
                return BadRequest("Missing mandatory parameterids");
            }

            var result = supportProfilesService.Delete(ids, Plugin);

            if (result.IsSuccess)
            {
                return Ok();
            }

            this.ErrorLog(result, nameof(supportProfilesService.Delete));
            return ErrorResponse<bool>(result);
        }

        [HttpPut]
        [Route("default/{id}")]
        public IHttpActionResult Default(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return BadRequest($"Support Profile id is mandatory.");
            }

            var result = supportProfilesService.SetAsDefault(UserId, id, Plugin);
            if (result?.IsSuccess == true)
            {
                return Ok(new GenericResponse<bool>(result.Data));
            }
            Logger.Instance.Error(result != null ? $"Failed at SetAsDefault Ex:{result.Errors.Message}" : "Failed at SetAsDefault");
            return ErrorResponse<bool>(result);
        }
    }
}
