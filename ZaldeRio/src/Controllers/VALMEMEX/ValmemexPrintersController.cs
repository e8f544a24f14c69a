/*
 * Lets the caller list, add, change and remove printers through IValmemexPrinterService.
 * Successful results are wrapped in GenericResponse. Otherwise the error message, if any, is
 * logged and the result goes to CustomResponse. Changes to existing printers proceed only after
 * their ids are read back through the caller's user-entries filter.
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
    [RoutePrefix("api/valmemex/printers")]
    public class ValmemexPrintersController : BaseValmemexApiController
    {
        private readonly IValmemexPrinterService _printerService;

        public ValmemexPrintersController(IValmemexPrinterService printerService)
        {

            // Throws at construction when the service is absent.
            _printerService = printerService ?? throw new ArgumentNullException(nameof(printerService));
        }

        [HttpGet]
        [Route]
        public IHttpActionResult Get(string[] printerIds)
        {
            // Get and Create both return GetPrintersResponse, and this lookup is scoped with the
            // filter built from IntUserId.
            var result = _printerService.GetPrinters(printerIds, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId));
            if (result?.IsSuccess == true)
            {
                return Ok(new GenericResponse<GetPrintersResponse>(result.Data));
            }
            Logger.Instance.Error(result != null ? $"Failed at GetPrinters Ex:{result.Errors.Message}" : "Failed at GetPrinters");
            return CustomResponse(result);
        }

        [HttpPost]
        [Route]
        [ValidateModel]
        public IHttpActionResult Create([FromBody]CreatePrinters printers)
        {
            var result = _printerService.CreatePrinters(printers);
            if (result?.IsSuccess == true)
            {
                return Ok(new GenericResponse<GetPrintersResponse>(result.Data));
            }
            Logger.Instance.Error(result != null ? $"Failed at CreatePrinters Ex:{result.Errors.Message}" : "Failed at CreatePrinters");
            return CustomResponse(result);
        }
        [HttpPut]
        [Route]
        [ValidateModel]
        public IHttpActionResult Update([FromBody]UpdatePrinter model)
        {
            // The printer's stated owner must be the caller. After that, the stored printer must
            // be returned by the filtered GetPrinters, so both the body and the store have to
            // agree.
            if (model.Printer?.Owner.UserId != IntUserId)
            {
                Logger.Instance.Error($"Unauthorized Access Attempt. User Id - {IntUserId}");
                return Unauthorized();
            }
            var storedPrinters = _printerService.GetPrinters(new[] { model.Printer.Id }, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId))
                ?.Data?.Printers;
            if (storedPrinters == null || !storedPrinters.Any(printer => printer.Id == model.Printer.Id))
            {
                Logger.Instance.Error($"Unauthorized Access Attempt. User Id - {IntUserId}");
                return Unauthorized();
            }
            var result = _printerService.UpdatePrinter(model.Printer);
            if (result?.IsSuccess == true)
            {
                return Ok(new GenericResponse<GetPrinterResponse>(result.Data));
            }
            Logger.Instance.Error(result != null ? $"Failed at UpdatePrinter Ex:{result.Errors.Message}" : "Failed at UpdatePrinter");
            return CustomResponse(result);
        }

        [HttpDelete]
        [Route]
        [ValidateModel]
        public IHttpActionResult Delete(string[] printerIds)
        {
            // A null array is a BadRequest; an empty one is rejected later as Unauthorized.
            if (printerIds == null)
            {
                return BadRequest($"Parameter string[] {nameof(printerIds)} is mandatory.");
            }

            var userPrintersIds = _printerService.GetPrinters(printerIds, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId))
                ?.Data?.Printers?.Select(printer => printer.Id);
            // Deletion is all or nothing at this check. If any id in printerIds is absent from the
            // filtered lookup, for example two ids sent and one returned, nothing is deleted.
            if (userPrintersIds == null
                || printerIds.Length == 0
                || printerIds.Any(id => !userPrintersIds.Contains(id)))
            {
                Logger.Instance.Error($"Unauthorized Access Attempt. User Id - {IntUserId}");
                return Unauthorized();
            }

            // Only the ids from the request reach the service, and only after every one has been
            // matched above.
            var result = _printerService.DeletePrinters(printerIds);
            if (result?.IsSuccess == true)
            {
                return Ok(new GenericResponse<GetPrintersResponse>(result.Data));
            }
            Logger.Instance.Error(result != null ? $"Failed at DeletePrinters Ex:{result.Errors.Message}" : "Failed at DeletePrinters");
            return CustomResponse(result);
        }
    }
}
