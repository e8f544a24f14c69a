/*
 * Wraps IPrinterService behind api/origin/printerParams, with PUT updating a printer and GET
 * reading one by id. Both actions pass the caller's AccessToken. On success they return the data
 * in SuccessResponseJsonModel; otherwise they log the service's Errors and return a bare 500.
 */
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using Common.LoggerWrapper;
using ZaldeRio.Models.Origin;
using ZaldeRio.Filters;

namespace ZaldeRio.Controllers
{
    [RoutePrefix("api/origin/printerParams")]
    public class OriginPrintersController : BaseOriginCloudApiController
    {
        private readonly IPrinterService _printerService;
        public OriginPrintersController(
            IPrinterService printerService)
            : base()
        {
            // A null printer service throws ArgumentNullException at construction.
            _printerService = printerService ?? throw new ArgumentNullException(nameof(printerService));
        }

        /// <summary>
        /// Update printer.
        /// </summary>
        /// <param name="model">Source data of type <see cref="UpdatePrinter"/>.</param>
        /// <returns>HttpResponseMessage with <see cref="UpdatedPrinter"/> or exception as <see cref="HttpResponseException"/></returns>
        [HttpPut]
        [ValidateModel]
        [Route("")]
        public async Task<IHttpActionResult> Update([FromBody] UpdatePrinter model)
        {
            // Failure details go only to the log; the client receives a 500 with no error body.
            var updatePrinterResult = await _printerService.UpdatePrinterAsync(model, AccessToken);
            if(updatePrinterResult?.IsSuccess == true)
            {
                return this.Ok(new SuccessResponseJsonModel<UpdatedPrinter>
                    (updatePrinterResult.Data));
            }
            else
            {
                Logger.Instance.Error($"Failed at {nameof(_printerService.UpdatePrinterAsync)} Ex:{updatePrinterResult.Errors}");
            }

            return InternalServerError();
        }

        [HttpGet]
        [Route("")]
        public async Task<IHttpActionResult> Get([FromUri]string id)
        {
            // The id comes from the query string, for example GET api/origin/printerParams?id=p1.
            var getPrinterResult = await _printerService.GetAsync(id, AccessToken);
            if (getPrinterResult?.IsSuccess == true)
            {
                return this.Ok(new SuccessResponseJsonModel<Printer>
                    (getPrinterResult.Data));
            }
            else
            {
                Logger.Instance.Error($"Failed at {nameof(_printerService.GetAsync)} Ex:{getPrinterResult.Errors}");
            }

            return InternalServerError();
        }
    }
}
