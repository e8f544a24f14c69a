/*
 * Serves a user's VALMEMEX catalogue over HTTP. One controller returns materials, envelopes, print
 * profiles, support profiles, print setups and printers in a single response. Two others offer
 * read, create, update, delete and set-default on materials and on print envelopes. Reads pass a
 * filter built from IntUserId by ValmemexUserOwnedModel.GetUserEntriesFilter. Update, delete and
 * set-default look their target ids up under that same filter and answer Unauthorized when a
 * target is missing from the results. Failed service results are logged, with the error message
 * when a result exists, and handed to CustomResponse.
 */
using Common.LoggerWrapper;
using ZaldeRio.Filters;
using ZaldeRio.Interfaces;
using ZaldeRio.Interfaces.VALMEMEX;
using ZaldeRio.Models;
using ZaldeRio.Models.VALMEMEX;
using System;
using System.Linq;
using System.Net.Http.Headers;
using System.Web.Http;

namespace ZaldeRio.Controllers.VALMEMEX
{
    /// <summary>
    /// Aggregates every catalogue list for the calling user into one ValmemexData response.
    /// </summary>
    [RoutePrefix("api/valmemex/data")]
    public class ValmemexDataController : BaseValmemexApiController
    {
        /// <summary>
        /// Consulted only through IsDataReady, which decides whether the collected data is returned
        /// at all.
        /// </summary>
        private readonly IDbService _dbService;
        private readonly IValmemexPrintProfileService _printProfileService;
        private readonly IValmemexPrintEnvelopeService _printEnvelopeService;
        private readonly IValmemexPrintSetupService _printSetupService;
        private readonly IValmemexMaterialService _materialService;
        private readonly IValmemexPrinterService _printerService;
        private readonly ISupportProfileService _supportProfilesService;

        #region Construction
        public ValmemexDataController(
            IDbService dbService,
            IValmemexPrintProfileService printProfileService,
            IValmemexPrintEnvelopeService printEnvelopeService,
            IValmemexPrintSetupService printSetupService,
            IValmemexMaterialService materialService,
            IValmemexPrinterService printerService,
            ISupportProfileService supportProfileService)
        {
            _dbService = dbService ?? throw new ArgumentNullException(nameof(dbService));
            _printProfileService = printProfileService ?? throw new ArgumentNullException(nameof(printProfileService));
            _printEnvelopeService = printEnvelopeService ?? throw new ArgumentNullException(nameof(printEnvelopeService));
            _materialService = materialService ?? throw new ArgumentNullException(nameof(materialService));
            _supportProfilesService = supportProfileService ?? throw new ArgumentNullException(nameof(supportProfileService));
            _printerService = printerService ?? throw new ArgumentNullException(nameof(printerService));
            _printSetupService = printSetupService ?? throw new ArgumentNullException(nameof(printSetupService));
        }

        #endregion

        [HttpGet]
        [Route("")]
        public IHttpActionResult Get()
        {
            // All six queries run before readiness is checked. A null result or null Data from any
            // one of them leaves only that list null in the response, without failing the request.
            var materials = _materialService.GetMaterials(null, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId));
            var envelopes = _printEnvelopeService.GetPrintEnvelops(null, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId));
            var profiles = _printProfileService.GetPrintProfiles(null, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId));
            // Support profiles are fetched for ConnectivityIssuer.SLA with no user filter, unlike
            // the other five lists.
            var supportProfiles = _supportProfilesService.GetAll(ConnectivityIssuer.SLA, null);
            var printSetups = _printSetupService.GetPrintSetups(null, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId));
            var printers = _printerService.GetPrinters(null, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId));

            // When the database is not ready, the query results are discarded and the client gets
            // 404 instead of partial data.
            if (_dbService.IsDataReady)
            {
                return Ok(new ResponseContentResult<ValmemexData>(new ValmemexData
                {
                    Materials = materials?.Data?.Materials,
                    Envelopes = envelopes?.Data?.Envelops,
                    PrintProfiles = profiles?.Data?.Profiles,
                    SupportProfiles = supportProfiles?.Data,
                    PrintSetups = printSetups?.Data?.PrintSetups,
                    Printers = printers?.Data?.Printers
                }));
            }

            Logger.Instance.Error("_dbService failed to fetch data");
            return NotFound();
        }
    }

    /// <summary>
    /// Material endpoints, each following the same pattern: an optional ownership check, a service
    /// call, then success content or a logged failure.
    /// </summary>
    [RoutePrefix("api/valmemex/materials")]
    public class ValmemexMaterialsController : BaseValmemexApiController
    {
        private readonly IValmemexMaterialService _materialService;

        #region Construction
        public ValmemexMaterialsController(IValmemexMaterialService materialService)
        {
            _materialService = materialService ?? throw new ArgumentNullException(nameof(materialService));
        }
        #endregion

        [HttpGet]
        [Route("")]
        public IHttpActionResult Get(string[] materialNames)
        {
            // The requested names and the user filter both go to the service, so the result is
            // limited by each of them.
            var materialResult = _materialService.GetMaterials(materialNames, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId));
            // Comparing with true treats a null result like a failed one. Both are logged and
            // forwarded, so CustomResponse may receive null.
            if (materialResult?.IsSuccess == true)
            {
                return Ok(new ResponseContentResult<GetMaterialsFullResponse>(materialResult.Data));
            }

            if (materialResult != null)
            {
                Logger.Instance.Error("Failed at GetMaterials Ex:" + materialResult.Errors.Message);
            }
            else
            {
                Logger.Instance.Error("Failed at GetMaterials");
            }
            return CustomResponse(materialResult);
        }

        [HttpPost]
        [Route("")]
        [ValidateModel]
        public IHttpActionResult Create([FromBody]CreateMaterials materials)
        {
            // Creation has no ownership check; the posted materials go to the service as they are.
            var materialResult = _materialService.CreateMaterials(materials);
            if (materialResult?.IsSuccess == true)
            {
                return Ok(new ResponseContentResult<GetMaterialsResponse>(materialResult.Data));
            }

            if (materialResult != null)
            {
                Logger.Instance.Error("Failed at CreateMaterials Ex:" + materialResult.Errors.Message);
            }
            else
            {
                Logger.Instance.Error("Failed at CreateMaterials");
            }
            return CustomResponse(materialResult);
        }

        [HttpPut]
        [Route("")]
        [ValidateModel]
        public IHttpActionResult Update([FromBody]UpdateMaterial model)
        {
            // Two checks guard the update. An Owner, when present, must carry the caller's
            // IntUserId, and the material's Id must come back from the user-filtered lookup for
            // that Id. For example, Owner.UserId 7 sent by caller 5 fails the first test, while a
            // null Owner skips it but still needs the lookup to find the Id.
            if ((model.Material?.Owner != null && model.Material.Owner.UserId != IntUserId)
                || (model.Material != null && _materialService.GetMaterials(new[] { model.Material.Id }, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId))?.Data?.Materials?.Any(x => x.Id == model.Material.Id) != true))
            {
                Logger.Instance.Error($"Unauthorized Access Attempt. User Id - {IntUserId}");
                return Unauthorized(new AuthenticationHeaderValue[0]);
            }

            var materialResult = _materialService.UpdateMaterial(model.Material);
            if (materialResult?.IsSuccess == true)
            {
                return Ok(new ResponseContentResult<GetMaterialResponse>(materialResult.Data));
            }

            if (materialResult != null)
            {
                Logger.Instance.Error("Failed at UpdateMaterial Ex:" + materialResult.Errors.Message);
            }
            else
            {
                Logger.Instance.Error("Failed at UpdateMaterial");
            }

            return CustomResponse(materialResult);
        }

        [HttpDelete]
        [Route("")]
        [ValidateModel]
        public IHttpActionResult Delete(string[] materialIds, bool includeLinked = true)
        {
            // A missing array is answered with 400. An empty array passes this test and is refused
            // below as Unauthorized by the Length check.
            if (materialIds == null)
            {
                return BadRequest("Parameter string[] materialIds is mandatory.");
            }

            var userMaterials = _materialService.GetMaterials(materialIds, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId));
            var userMaterialsIds = userMaterials?.Data?.Materials?.Select(x => x.Id);
            // Every requested id must be in the user's filtered result. Asking for "a" and "b"
            // when only "a" comes back makes "b" fail Contains, so the whole call is refused and
            // nothing is deleted.
            if (userMaterialsIds == null || materialIds.Length == 0 || materialIds.Any(id => !userMaterialsIds.Contains(id)))
            {
                Logger.Instance.Error($"Unauthorized Access Attempt. User Id - {IntUserId}");
                return Unauthorized(new AuthenticationHeaderValue[0]);
            }

            // Besides the ids, the service receives includeLinked, which defaults to true, and the
            // base controller's UserId and Plugin.
            var materialResult = _materialService.DeleteMaterials(materialIds, includeLinked, UserId, Plugin);
            if (materialResult?.IsSuccess == true)
            {
                return Ok(new ResponseContentResult<GetMaterialsResponse>(materialResult.Data));
            }

            if (materialResult != null)
            {
                Logger.Instance.Error("Failed at DeleteMaterials Ex:" + materialResult.Errors.Message);
            }
            else
            {
                Logger.Instance.Error("Failed at DeleteMaterials");
            }
            return CustomResponse(materialResult);
        }

        [HttpPut]
        [Route("default/{id}")]
        public IHttpActionResult Default(string id)
        {
            // Whitespace-only ids count as missing and get 400 before any lookup.
            if (string.IsNullOrWhiteSpace(id))
            {
                return BadRequest("Material id is mandatory.");
            }
            var userMaterials = _materialService.GetMaterials(new[] { id }, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId));
            // The id must be visible under the user filter before it can become the default. A
            // null at any level of the lookup counts as not found and yields Unauthorized.
            if (userMaterials?.Data?.Materials?.Any(x => x.Id == id) != true)
            {
                Logger.Instance.Error($"Unauthorized Access Attempt. User Id - {IntUserId}");
                return Unauthorized(new AuthenticationHeaderValue[0]);
            }
            // On success the service's bool is returned as the response content.
            var materialResult = _materialService.SetAsDefault(id);
            if (materialResult?.IsSuccess == true)
            {
                return Ok(new ResponseContentResult<bool>(materialResult.Data));
            }

            if (materialResult != null)
            {
                Logger.Instance.Error("Failed at SetAsDefault Ex:" + materialResult.Errors.Message);
            }
            else
            {
                Logger.Instance.Error("Failed at SetAsDefault");
            }
            
            return CustomResponse(materialResult);
        }
    }

    /// <summary>
    /// Print envelope endpoints, mirroring the material controller with envelope services and
    /// response types.
    /// </summary>
    [RoutePrefix("api/valmemex/envelops")]
    public class ValmemexPrintEnvelopsController : BaseValmemexApiController
    {
        private readonly IValmemexPrintEnvelopeService _printEnvelopeService;

        #region Construction
        public ValmemexPrintEnvelopsController(IValmemexPrintEnvelopeService printEnvelopeService)
        {
            _printEnvelopeService = printEnvelopeService ?? throw new ArgumentNullException(nameof(printEnvelopeService));
        }
        #endregion

        [HttpGet]
        [Route("")]
        public IHttpActionResult Get(string[] printEnvelopsIds)
        {
            // As with materials, the ids and the user filter go to the service, and a null or
            // failed result is logged and passed to CustomResponse.
            var envelopsResult = _printEnvelopeService.GetPrintEnvelops(printEnvelopsIds, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId));
            if (envelopsResult?.IsSuccess == true)
            {
                return Ok(new ResponseContentResult<GetPrintEnvelopsFullResponse>(envelopsResult.Data));
            }

            if (envelopsResult != null)
            {
                Logger.Instance.Error("Failed at GetPrintEnvelops Ex:" + envelopsResult.Errors.Message);
            }
            else
            {
                Logger.Instance.Error("Failed at GetPrintEnvelops");
            }
            return CustomResponse(envelopsResult);
        }

        [HttpPost]
        [Route("")]
        [ValidateModel]
        public IHttpActionResult Create([FromBody]CreatePrintEnvelope printEnvelopsData)
        {
            // Creation carries no ownership check; the posted data goes straight to the service.
            var envelopsResult = _printEnvelopeService.CreatePrintEnvelops(printEnvelopsData);
            if (envelopsResult?.IsSuccess == true)
            {
                return Ok(new ResponseContentResult<GetPrintEnvelopsResponse>(envelopsResult.Data));
            }

            if (envelopsResult != null)
            {
                Logger.Instance.Error("Failed at CreatePrintEnvelops Ex:" + envelopsResult.Errors.Message);
            }
            else
            {
                Logger.Instance.Error("Failed at CreatePrintEnvelops");
            }

            return CustomResponse(envelopsResult);
        }

        [HttpPut]
        [Route("")]
        [ValidateModel]
        public IHttpActionResult Update([FromBody]UpdatePrintEnvelope model)
        {
            // A null Envelope makes the compared UserId null, which cannot equal IntUserId, so the
            // request is refused before the lookup runs. Otherwise the owner must be the caller,
            // and the Id must come back from the user-filtered lookup.
            if (model.Envelope?.Owner.UserId != IntUserId
                || _printEnvelopeService.GetPrintEnvelops(new[] { model.Envelope.Id }, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId))?.Data?.Envelops?.Any(x => x.Id == model.Envelope.Id) != true)
            {
                Logger.Instance.Error($"Unauthorized Access Attempt. User Id - {IntUserId}");
                return Unauthorized(new AuthenticationHeaderValue[0]);
            }

            var printEnvelopeResult = _printEnvelopeService.UpdatePrintEnvelope(model.Envelope);
            if (printEnvelopeResult?.IsSuccess == true)
            {
                return Ok(new ResponseContentResult<GetPrintEnvelopeResponse>(printEnvelopeResult.Data));
            }

            if (printEnvelopeResult != null)
            {
                Logger.Instance.Error("Failed at UpdatePrintEnvelope Ex:" + printEnvelopeResult.Errors.Message);
            }
            else
            {
                Logger.Instance.Error("Failed at UpdatePrintEnvelope");
            }
           
            return CustomResponse(printEnvelopeResult);
        }

        [HttpDelete]
        [Route("")]
        [ValidateModel]
        public IHttpActionResult Delete(string[] printEnvelopeIds)
        {
            // A null array is a 400, while an empty array is refused as Unauthorized by the Length
            // test below.
            if (printEnvelopeIds == null)
            {
                return BadRequest("Parameter string[] printEnvelopeIds is mandatory.");
            }

            var userEnvelops = _printEnvelopeService.GetPrintEnvelops(printEnvelopeIds, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId));
            var userEnvelopsIds = userEnvelops?.Data?.Envelops?.Select(x => x.Id);
            // Every requested envelope id must appear in the filtered result, or the call is
            // refused and nothing is deleted.
            if (userEnvelopsIds == null || printEnvelopeIds.Length == 0 || printEnvelopeIds.Any(id => !userEnvelopsIds.Contains(id)))
            {
                Logger.Instance.Error($"Unauthorized Access Attempt. User Id - {IntUserId}");
                return Unauthorized(new AuthenticationHeaderValue[0]);
            }

            // Unlike DeleteMaterials, this call passes only the ids to the service, and success
            // returns the full envelope response type.
            var printEnvelopeResult = _printEnvelopeService.DeletePrintEnvelops(printEnvelopeIds);
            if (printEnvelopeResult?.IsSuccess == true)
            {
                return Ok(new ResponseContentResult<GetPrintEnvelopsFullResponse>(printEnvelopeResult.Data));
            }

            if (printEnvelopeResult != null)
            {
                Logger.Instance.Error("Failed at DeletePrintEnvelops Ex:" + printEnvelopeResult.Errors.Message);
            }
            else
            {
                Logger.Instance.Error("Failed at DeletePrintEnvelops");
            }
            return CustomResponse(printEnvelopeResult);
        }

        [HttpPut]
        [Route("default/{id}")]
        public IHttpActionResult Default(string id)
        {
            // Whitespace-only ids are rejected with 400 before any lookup.
            if (string.IsNullOrWhiteSpace(id))
            {
                return BadRequest("Print Envelope id is mandatory.");
            }
            var userEnvelops = _printEnvelopeService.GetPrintEnvelops(new[] { id }, ValmemexUserOwnedModel.GetUserEntriesFilter(IntUserId));
            // The envelope must be visible under the user filter; a null at any level yields
            // Unauthorized.
            if (userEnvelops?.Data?.Envelops?.Any(x => x.Id == id) != true)
            {
                Logger.Instance.Error($"Unauthorized Access Attempt. User Id - {IntUserId}");
                return Unauthorized(new AuthenticationHeaderValue[0]);
            }
            // The bool from SetAsDefault becomes the success content, and a null or failed result
            // is logged and forwarded.
            var envelopsResult = _printEnvelopeService.SetAsDefault(id);
            if (envelopsResult?.IsSuccess == true)
            {
                return Ok(new ResponseContentResult<bool>(envelopsResult.Data));
            }

            if (envelopsResult != null)
            {
                Logger.Instance.Error("Failed at SetAsDefault Ex:" + envelopsResult.Errors.Message);
            }
            else
            {
                Logger.Instance.Error("Failed at SetAsDefault");
            }

            return CustomResponse(envelopsResult);
        }
    }
}
