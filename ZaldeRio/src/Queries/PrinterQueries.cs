/*
 * GraphQL documents that read one printer by id and update its configuration. Both return id, name
 * and the config block in snake_case.
 */
namespace ZaldeRio.Queries
{
    public class PrinterQueries
    {
        /// <summary>
        /// config is required and typed PrinterConfigInput. The response includes
        /// hardware_revision, which Get does not select.
        /// </summary>
        public const string Update = @"mutation UpdatePrinterConfig($id: ID!, $config: PrinterConfigInput!) {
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
        /// <summary>
        /// Selects the same config fields as Update, apart from hardware_revision.
        /// </summary>
        public const string Get = @"query Printer($id: ID!) {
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
    }
}
