/*
 * Printer records are read and updated over GraphQL through the injected query runner with the
 * caller's access token. UpdatePrinterAsync sends the printer's id and config as two separate
 * variables and returns the updated printer. GetAsync fetches one printer by id. The field
 * selections differ only in that the update also requests hardware_revision.
 */
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using ZaldeRio.Queries;
using System;
using System.Threading.Tasks;
using ZaldeRio.Interfaces;

namespace ZaldeRio.Services
{
    public class PrinterService : IPrinterService
    {
        private readonly IQueryRunner _graphqlService;
        private readonly IOriginUserService _userService;

        public PrinterService(IQueryRunner graphqlQueryService, IOriginUserService userService)
        {
            this._graphqlService = graphqlQueryService ?? throw new ArgumentNullException(nameof(IQueryRunner));
            this._userService = userService ?? throw new ArgumentNullException(nameof(IOriginUserService));
        }

        public async Task<GenericAPIResponse<UpdatedPrinter>> UpdatePrinterAsync(UpdatePrinter printer, string accessToken)
        {
            if (string.IsNullOrWhiteSpace(accessToken) || printer == null)
            {
                return GenericAPIResponse<UpdatedPrinter>.Failed("UpdatePrinterAsync has mandatory arguments: printer, accessToken");
            }

            var query = @"mutation UpdatePrinterConfig($id: ID!, $config: PrinterConfigInput!) {
    updatePrinterConfig(id: $id, config: $config) {
      id
      config {
        calibration_plate_thickness
        format
        hardware_revision
        image_scale_factor
        light_intensity
        max_light_intensity
        projector_uniformity_correction
        sanitize_duration
        separation_layer_position
        test_mode
        test_pattern_duration
        z_default_acceleration
        z_homing_speed
        z_travel_speed
        air_scrubber_present
      }
      name
    }
  }
                ";

            // Splits the model into the $id variable and the $config variable typed
            // PrinterConfigInput, matching the mutation's declared variables.
            var response = await _graphqlService.SendQueryAsync<UpdatePrinterResponse>(query, new { id = printer.Id, config = printer.PrinterConfig }, accessToken);
            if (!response.IsSuccess)
            {
                return GenericAPIResponse<UpdatedPrinter>.Failed($"PrinterService failed at updatedPrinter. Ex: {response?.Errors}");
            }

            // On success only the UpdatedPrinter part of the response data is returned.
            return GenericAPIResponse<UpdatedPrinter>.Success(response.Data.UpdatedPrinter);
        }

        public async Task<GenericAPIResponse<Printer>> GetAsync(string id, string accessToken)
        {
            if (string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<Printer>.Failed("GetAsync has mandatory arguments: accessToken");
            }

            var query = @"query Printer($id: ID!) {
    printer(id: $id) {
      id
      config {
        calibration_plate_thickness
        format
        image_scale_factor
        light_intensity
        max_light_intensity
        projector_uniformity_correction
        sanitize_duration
        separation_layer_position
        test_mode
        test_pattern_duration
        z_default_acceleration
        z_homing_speed
        z_travel_speed
        air_scrubber_present
      }
      name
    }
  }
                ";
            var response = await _graphqlService.SendQueryAsync<GetPrinterResponse>(query, new { id }, accessToken);
            // GetAsync decides the outcome only by whether Data is present; IsSuccess is not read,
            // and the id is not validated before sending.
            if (response.Data == null)
            {
                return GenericAPIResponse<Printer>.Failed("Data cannot be null");
            }

            return GenericAPIResponse<Printer>.Success(response.Data.Printer);
        }
    }
}
