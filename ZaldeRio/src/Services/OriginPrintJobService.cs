/*
 * Print-job operations run as GraphQL queries and mutations sent through the injected query
 * runner, each passing the caller's access token and a small anonymous or model object as
 * variables. GetJob and UpdatePrintJob treat a null runner result the same as an unsuccessful one.
 * GetPrintEstimationAsync validates its inputs before calling out. GetPrintJobReport chains two
 * steps: a token query, then a plain HTTP GET to the environment's report URL, whose body is saved
 * to disk. The only shared state is the two readonly dependencies fixed in the constructor, so the
 * methods can be called in any order and concurrently.
 */
using Newtonsoft.Json;
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace ZaldeRio.Services
{
    /// <summary>
    /// Wraps the cloud GraphQL calls for print jobs: fetching a job, updating its spec, estimating
    /// print time and downloading the print report. Failures come back as failed GenericAPIResponse
    /// values rather than exceptions, except where noted below.
    /// </summary>
    public class OriginPrintJobService : IOriginPrintJobService
    {
        /// <summary>
        /// Every method sends its request through this runner as query text, a variables object and
        /// a token. Only LoginToLocalCloudAsync-style calls elsewhere pass addAuth; here every call
        /// uses the runner's default. It is assigned once in the constructor and is never null
        /// afterwards.
        /// </summary>
        private readonly IQueryRunner _graphqlService;
        /// <summary>
        /// This is read only by GetPrintJobReport, which asks it for the P3 environment model on
        /// each call rather than caching the URL at construction. A change to what it returns
        /// therefore takes effect on the next report request.
        /// </summary>
        private readonly IEnvironmentService _environmentService;

        /// <summary>
        /// OriginPrintJobService constructor
        /// </summary>
        /// <param name="graphqlQueryService">graphql service</param>
        public OriginPrintJobService(IQueryRunner graphqlQueryService, IEnvironmentService environmentService)
        {
            // The exception names the interface type, not the parameter, so its ParamName is
            // "IQueryRunner" rather than "graphqlQueryService".
            _graphqlService = graphqlQueryService ?? throw new ArgumentNullException(nameof(IQueryRunner));
            // This check uses nameof(environmentService), so its ParamName is the real parameter
            // name. The query runner is checked first, so when both arguments are null the
            // exception names IQueryRunner.
            _environmentService = environmentService ?? throw new ArgumentNullException(nameof(environmentService));

        }

        /// <summary>
        /// To get print job info
        /// </summary>
        /// <param name="accessToken">user access token</param>
        /// <param name="jobid">Job id</param>
        /// <returns>GenericAPIResponse</returns>
        public async Task<GenericAPIResponse<Job>> GetJob(string accessToken, string jobid)
        {
            // The selection asks for the material's override spec and the job's own spec,
            // including per-layer overrides. A field that Job, or the types it holds, do not map
            // is still fetched but ignored by Newtonsoft.Json. A field dropped from this query
            // leaves the matching property at its default value.
            var itemResult = await _graphqlService.SendQueryAsync<OriginJob>(@"query JobInfoModelSpec($id: ID!) {
                                                job(id: $id) {
                                                  name
                                                  createdAt
                                                  firstLayerUrl
                                                  numJobOrModelSlices
                                                  slicerZCompensation
                                                  model {
                                                    volume
                                                    thumbnailUrl
                                                  }
                                                  material {
                                                    id
                                                    name
                                                    zResolutionDefault
                                                    slicerZCompensation
                                                    color
                                                    manufacturer
                                                    specs {
                                                      override {
                                                        burn_in_layers
                                                        burn_mode
                                                        data_slice_thickness
                                                        first_layer_thickness
                                                        first_mode
                                                        model_mode
                                                        print_layer_thickness
                                                        step_burn_advance_delay
                                                        step_burn_approach_tail_distance
                                                        step_burn_approach_tail_speed
                                                        step_burn_exposure_delay
                                                        step_burn_exposure_duration
                                                        step_burn_pressure_duration
                                                        step_burn_separation_delay
                                                        step_burn_separation_distance
                                                        step_burn_separation_head_distance
                                                        step_burn_separation_head_speed
                                                        step_burn_z_acceleration
                                                        step_burn_z_speed
                                                        step_first_advance_delay
                                                        step_first_exposure_delay
                                                        step_first_exposure_duration
                                                        step_first_approach_tail_distance
                                                        step_first_approach_tail_speed
                                                        step_first_pressure_duration
                                                        step_first_cure_depth_coefficient
                                                        step_first_separation_delay
                                                        step_first_separation_distance
                                                        step_first_separation_head_distance
                                                        step_first_separation_head_speed
                                                        step_first_z_acceleration
                                                        step_first_z_speed
                                                        step_model_advance_delay
                                                        step_model_approach_tail_distance
                                                        step_model_approach_tail_speed
                                                        step_model_exposure_delay
                                                        step_model_exposure_duration
                                                        step_model_pressure_duration
                                                        step_model_cure_depth_coefficient
                                                        step_model_separation_delay
                                                        step_model_separation_distance
                                                        step_model_separation_head_distance
                                                        step_model_separation_head_speed
                                                        step_model_z_acceleration
                                                        step_model_z_speed
                                                        green_shrinkage_compensation_x
                                                        green_shrinkage_compensation_y
                                                        edge_building_compensation
                                                        base_region_compensation_z
                                                        post_cure_shrinkage_compensation_x
                                                        post_cure_shrinkage_compensation_y
                                                        post_cure_shrinkage_compensation_z
                                                        chamber_preheating_temp_target
                                                        resin_preheating_temp_target
                                                        critical_energy
                                                        penetration_depth
                                                        viscosity_default_cp
                                                        cure_depth_factor
                                                        material_z_extra_base_layers
                                                        strategy_auto_transition
                                                        strategy_profile
                                                        strategy_cure_depth
                                                        job_x_scale_factor
                                                        job_y_scale_factor
                                                        job_z_scale_factor
                                                        job_z_extra_base_layers
                                                        job_z_offset_microns
                                                      }
                                                    }
                                                  }
                                                  hasLayerOverrides
                                                  spec {
                                                    layerOverrides {
                                                      layerIndex
                                                      acceleration
                                                      advancementDelay
                                                      approachTailDistance
                                                      approachTailSpeed
                                                      exposureDelay
                                                      exposureDuration
                                                      layerThickness
                                                      pressureDuration
                                                      printMode
                                                      separationAcceleration
                                                      separationDelay
                                                      separationDistance
                                                      separationHeadDistance
                                                      separationHeadSpeed
                                                      separationSpeed
                                                      speed
                                                    }
                                                    burn_in_layers
                                                    burn_mode
                                                    data_slice_thickness
                                                    first_layer_thickness
                                                    first_mode
                                                    model_mode
                                                    print_layer_thickness
                                                    step_burn_advance_delay
                                                    step_burn_approach_tail_distance
                                                    step_burn_approach_tail_speed
                                                    step_burn_exposure_delay
                                                    step_burn_exposure_duration
                                                    step_burn_pressure_duration
                                                    step_burn_separation_delay
                                                    step_burn_separation_distance
                                                    step_burn_separation_head_distance
                                                    step_burn_separation_head_speed
                                                    step_burn_z_acceleration
                                                    step_burn_z_speed
                                                    step_first_advance_delay
                                                    step_first_exposure_delay
                                                    step_first_exposure_duration
                                                    step_first_approach_tail_distance
                                                    step_first_approach_tail_speed
                                                    step_first_pressure_duration
                                                    step_first_cure_depth_coefficient
                                                    step_first_separation_delay
                                                    step_first_separation_distance
                                                    step_first_separation_head_distance
                                                    step_first_separation_head_speed
                                                    step_first_z_acceleration
                                                    step_first_z_speed
                                                    step_model_advance_delay
                                                    step_model_approach_tail_distance
                                                    step_model_approach_tail_speed
                                                    step_model_exposure_delay
                                                    step_model_exposure_duration
                                                    step_model_pressure_duration
                                                    step_model_cure_depth_coefficient
                                                    step_model_separation_delay
                                                    step_model_separation_distance
                                                    step_model_separation_head_distance
                                                    step_model_separation_head_speed
                                                    step_model_z_acceleration
                                                    step_model_z_speed
                                                    green_shrinkage_compensation_x
                                                    green_shrinkage_compensation_y
                                                    edge_building_compensation
                                                    base_region_compensation_z
                                                    post_cure_shrinkage_compensation_x
                                                    post_cure_shrinkage_compensation_y
                                                    post_cure_shrinkage_compensation_z
                                                    chamber_preheating_temp_target
                                                    resin_preheating_temp_target
                                                    critical_energy
                                                    penetration_depth
                                                    viscosity_default_cp
                                                    cure_depth_factor
                                                    material_z_extra_base_layers
                                                    strategy_auto_transition
                                                    strategy_profile
                                                    strategy_cure_depth
                                                    job_x_scale_factor
                                                    job_y_scale_factor
                                                    job_z_scale_factor
                                                    job_z_extra_base_layers
                                                    job_z_offset_microns
                                                  }
                                                }
                                              }", new { id = jobid }, accessToken);

            // A null result and an unsuccessful result are treated the same way, so this method
            // never dereferences a null itemResult.
            if (itemResult?.IsSuccess == true)
            {
                // Only the inner Job is returned. The OriginJob wrapper is discarded.
                return GenericAPIResponse<Job>.Success(itemResult.Data.Job);
            }

            // The message names GetJobMaterial rather than GetJob, so searching logs for "GetJob"
            // will miss it. Errors is interpolated with its ToString(), which for a collection
            // type prints the type name, not the messages.
            return GenericAPIResponse<Job>.Failed($"OriginPrintJobService failed at GetJobMaterial Ex: {itemResult?.Errors}");
        }

        /// <summary>
        /// To update print job
        /// </summary>
        /// <param name="accessToken">user access token</param>
        /// <param name="printJobId">print job id</param>
        /// <param name="spec">material override spec</param>
        /// <returns>GenericAPIResponse</returns>
        public async Task<GenericAPIResponse<object>> UpdatePrintJob(string accessToken, string printJobId, MaterialOverride spec)
        {
            // The mutation returns the updated job with its layer overrides and full spec. It is
            // deserialized as a plain object, so callers receive untyped JSON. The spec argument
            // is serialized as the PrintSpecInput variable, so MaterialOverride's serialized
            // property names must match the schema's input field names.
            var updateJobResult = await _graphqlService.SendQueryAsync<object>(@"mutation UpdateJobSpec($id: ID!, $spec: PrintSpecInput!) {
                                                updateJobSpec(id: $id, spec: $spec) {
                                                    id
                                                    hasLayerOverrides
                                                    layerOverridesMatchMaterial
                                                    spec {
                                                    layerOverrides {
                                                        layerIndex
                                                        acceleration
                                                        advancementDelay
                                                        approachTailDistance
                                                        approachTailSpeed
                                                        exposureDelay
                                                        exposureDuration
                                                        layerThickness
                                                        pressureDuration
                                                        printMode
                                                        separationAcceleration
                                                        separationDelay
                                                        separationDistance
                                                        separationHeadDistance
                                                        separationHeadSpeed
                                                        separationSpeed
                                                        speed
                                                    }

                                                    burn_in_layers
                                                    burn_mode
                                                    data_slice_thickness
                                                    first_layer_thickness
                                                    first_mode
                                                    model_mode
                                                    print_layer_thickness
                                                    step_burn_advance_delay
                                                    step_burn_approach_tail_distance
                                                    step_burn_approach_tail_speed
                                                    step_burn_exposure_delay
                                                    step_burn_exposure_duration
                                                    step_burn_pressure_duration
                                                    step_burn_separation_delay
                                                    step_burn_separation_distance
                                                    step_burn_separation_head_distance
                                                    step_burn_separation_head_speed
                                                    step_burn_z_acceleration
                                                    step_burn_z_speed
                                                    step_first_advance_delay
                                                    step_first_exposure_delay
                                                    step_first_exposure_duration
                                                    step_first_approach_tail_distance
                                                    step_first_approach_tail_speed
                                                    step_first_pressure_duration
                                                    step_first_cure_depth_coefficient
                                                    step_first_separation_delay
                                                    step_first_separation_distance
                                                    step_first_separation_head_distance
                                                    step_first_separation_head_speed
                                                    step_first_z_acceleration
                                                    step_first_z_speed
                                                    step_model_advance_delay
                                                    step_model_approach_tail_distance
                                                    step_model_approach_tail_speed
                                                    step_model_exposure_delay
                                                    step_model_exposure_duration
                                                    step_model_pressure_duration
                                                    step_model_cure_depth_coefficient
                                                    step_model_separation_delay
                                                    step_model_separation_distance
                                                    step_model_separation_head_distance
                                                    step_model_separation_head_speed
                                                    step_model_z_acceleration
                                                    step_model_z_speed
                                                    green_shrinkage_compensation_x
                                                    green_shrinkage_compensation_y
                                                    edge_building_compensation
                                                    base_region_compensation_z
                                                    post_cure_shrinkage_compensation_x
                                                    post_cure_shrinkage_compensation_y
                                                    post_cure_shrinkage_compensation_z
                                                    chamber_preheating_temp_target
                                                    resin_preheating_temp_target
                                                    critical_energy
                                                    penetration_depth
                                                    viscosity_default_cp
                                                    cure_depth_factor
                                                    material_z_extra_base_layers
                                                    strategy_auto_transition
                                                    strategy_profile
                                                    strategy_cure_depth
                                                    job_x_scale_factor
                                                    job_y_scale_factor
                                                    job_z_scale_factor
                                                    job_z_extra_base_layers
                                                    job_z_offset_microns
                                                }
                                            }
                                        }", new { id = printJobId, spec = spec }, accessToken);

            // The null-conditional check means a null query result becomes a failure instead of a
            // NullReferenceException.
            if (updateJobResult?.IsSuccess == true)
            {
                // Data is passed through exactly as the runner produced it. The success branch
                // does not check Data for null, so a successful result with no data becomes a
                // success response carrying null.
                return GenericAPIResponse<object>.Success(updateJobResult.Data);
            }

            // When updateJobResult itself is null, the null-conditional yields null and string
            // interpolation renders it as empty. The message then ends in "Ex: " with nothing
            // after it.
            return GenericAPIResponse<object>.Failed($"OriginPrintJobService failed at UpdatePrintJob Ex: {updateJobResult?.Errors}");
        }

        /// <summary>
        /// To get the print estimation for the material specified.
        /// </summary>
        /// <param name="printData">print job estimation modal</param>
        /// <param name="accessToken">user access token</param>
        /// <returns>GenericAPIResponse</returns>
        public async Task<GenericAPIResponse<EstimateJobPrintTime>> GetPrintEstimationAsync(EstimateJobPrintTimeRequest printData, string accessToken)
        {
            // Check that the required params are available
            if (string.IsNullOrWhiteSpace(accessToken) || printData == null)
            {
                // This guard returns before any network call. Its message names
                // ClearMaterialOverridesAsync and "material", not this method or printData.
                return GenericAPIResponse<EstimateJobPrintTime>.Failed($"ClearMaterialOverridesAsync has mandatory arguments: material, accessToken");
            }

            // printData is passed whole as the variables object. Its serialized names must
            // therefore be script_material_id, material_specs, number_of_slices, z_resolution and
            // printer_id. printer_id is the only nullable variable, and the other four are
            // required by the schema.
            var hasEstimatedTime = await _graphqlService.SendQueryAsync<EstimateJobPrintTimeResponse>(@"
        mutation EstimateJobPrintTime(
          $script_material_id: ID!
          $material_specs: PrintSpecInput!
          $number_of_slices: Int!
          $z_resolution: Int!
          $printer_id: String
        ) {
          estimateJobPrintTime(
            script_material_id: $script_material_id,
		        material_specs: $material_specs,
		        number_of_slices: $number_of_slices,
		        z_resolution: $z_resolution,
            printer_id: $printer_id
          )
        }", printData, accessToken);

            // Unlike the other methods, hasEstimatedTime is not null-checked, so a null result
            // throws here instead of returning a failure.
            if (!hasEstimatedTime.IsSuccess)
            {
                // The failure is tagged with ErrorCode.InvalidDll whatever the cause, so callers
                // that branch on the code see every estimation failure as that code.
                return GenericAPIResponse<EstimateJobPrintTime>.Failed("Unable to get print estimation.", ErrorCode.InvalidDll);
            }
            // Only the single EstimateJobPrintTime value from the response is copied into a new
            // model, so callers see EstimatedTime and nothing else. Data is not null-checked, so a
            // successful result whose Data is null throws a NullReferenceException here instead of
            // returning a failure.
            return GenericAPIResponse<EstimateJobPrintTime>.Success(new EstimateJobPrintTime() { EstimatedTime = hasEstimatedTime.Data.EstimateJobPrintTime });
        }

        /// <summary>
        /// This takes two steps. It first obtains a short report token through GraphQL, then GETs
        /// the report URL with that token as the bearer credential, writing the body to filePath.
        /// It returns true only once the body has been copied.
        /// </summary>
        public async Task<GenericAPIResponse<bool>> GetPrintJobReport(string accessToken, string printId, string filePath)
        {
            // The user's access token authenticates only this first query. The id variable carries
            // printId, and the ReportToken model must expose a printReportToken property matching
            // the lowercase GraphQL field. The header below reads that property.
            var printReportTokenResult = await _graphqlService.SendQueryAsync<ReportToken>(@"query PrintReportToken($id: ID!) {
                                                           printReportToken(id: $id)
                                                         }", new { id = printId }, accessToken);
            // printReportTokenResult is used without a null check, both here and when the header
            // is built below.
            if (!printReportTokenResult.IsSuccess)
            {
                // This returns before any HttpClient is created or any file is touched, so
                // filePath is left as it was. The runner's Errors are not included, so the message
                // does not say why the token request failed.
                return GenericAPIResponse<bool>.Failed("Unable to get print report token.");
            }

            // A new HttpClient is created and disposed on every call. The report URL always comes
            // from the P3 environment model, whatever printer type the job uses.
            using (var client = new HttpClient())
            using (var requestMessage = new HttpRequestMessage(HttpMethod.Get, _environmentService.GetEnvironmentModel(ConnectivityIssuer.P3).ReportUrl))
            {
                // The bearer credential is the report token from the first step, not the user's
                // access token.
                requestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", printReportTokenResult.Data.printReportToken);
                // With the default completion option, SendAsync reads the whole body into memory
                // before returning. Exceptions thrown here, such as a network failure or timeout,
                // are outside the try block below and propagate to the caller instead of becoming
                // a failed response. The same applies to the environment lookup and the header
                // assignment above.
                using (var response = await client.SendAsync(requestMessage))
                {
                    // IsSuccessStatusCode is true only for status codes 200 to 299. For example, a
                    // 401 returned for a rejected report token skips this block and ends at the
                    // final return with the generic message. A null response takes the same path.
                    if (response != null && response.IsSuccessStatusCode)
                    {
                        // The try block covers reading the content stream, creating the file and
                        // copying into it. The catch discards the exception, so the caller cannot
                        // tell which of these steps failed. If the copy fails after File.Create
                        // has run, the partly written file stays at filePath, because nothing here
                        // deletes it.
                        try
                        {
                            // Only a success status reaches here; an error status falls through
                            // to the failed response below without touching filePath.
                            var responseData = await response.Content.ReadAsStreamAsync();
                            // File.Create overwrites any existing file at filePath. Any IO
                            // failure, such as a bad path or a locked file, is caught below and
                            // turned into a failed response.
                            using (var fileStream = File.Create(filePath))
                            {
                                // The copy is synchronous even though the method is async. It
                                // reads from the stream's current position to its end, which here
                                // is the whole buffered body. An empty body still produces an
                                // empty file and a success result.
                                responseData.CopyTo(fileStream);
                                // Returning from inside the using blocks disposes fileStream
                                // first, which flushes and closes the file, and then disposes the
                                // response, request and client. A flush error raised during that
                                // disposal is still inside the try, so it turns into the failed
                                // response below instead of a success.
                                return GenericAPIResponse<bool>.Success(true);
                            }
                        }
                        catch (Exception)
                        {
                            // This message is the same as the one returned for a non-success
                            // status. Callers therefore cannot tell an HTTP failure from a local
                            // read or write failure by looking at the response.
                            return GenericAPIResponse<bool>.Failed("Unable to get print report.");
                        }
                    }
                    // This is reached for a null response or any status code outside 200 to 299.
                    // In that case no stream is read and no file is created or overwritten.
                    return GenericAPIResponse<bool>.Failed("Unable to get print report.");
                }
            }
        }
    }
}
