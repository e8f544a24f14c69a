/*
 * GraphQL text for print jobs: estimating print time, replacing a job's print spec, reading a job
 * with its material defaults, and getting a report token. The spec update and the job read list
 * the same flat set of snake_case spec fields, which also appears in the material's override
 * block, so a newly added spec field is only returned where it is listed in each of those three
 * places. Per-layer overrides use a separate camelCase set whose names do not follow the flat
 * ones, for example advancementDelay against step_model_advance_delay, and separationAcceleration
 * has no flat counterpart.
 */
using System;

namespace ZaldeRio.Queries
{
  /// <summary>
  /// Holds only string constants. The GraphQL operation names differ from the constant names:
  /// UpdatePrintJob sends UpdateJobSpec, GetJob sends JobInfoModelSpec and GetPrintJobReportToken
  /// sends PrintReportToken, so searching for an operation name finds the inner one. The tabs and
  /// spaces kept in the verbatim strings are insignificant to GraphQL.
  /// </summary>
  public class PrintJobQueries
  {
    /// <summary>
    /// Declared as a mutation. The field has no selection set, so the server returns a single
    /// scalar at data.estimateJobPrintTime. The variables are snake_case and must be supplied under
    /// these exact names. material_specs takes a whole PrintSpecInput, number_of_slices and
    /// z_resolution are Int!, and printer_id is the only optional one, so it may be null or left
    /// out. Because of Int!, a fractional value such as 2.5 is rejected rather than rounded.
    /// </summary>
    public const string EstimateJobPrintTime = @"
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
        }";

    /// <summary>
    /// Sends a whole PrintSpecInput for the job id and reads back the spec the server returns for
    /// that job. The response adds hasLayerOverrides and layerOverridesMatchMaterial, and the
    /// latter is requested only here, not in GetJob. The flat fields come in groups: general layer
    /// settings; step_burn_, step_first_ and step_model_ phase settings, where only first and model
    /// carry cure_depth_coefficient; shrinkage and edge compensation; preheating targets; material
    /// values; strategy settings; and job scale, extra base layers and z offset.
    /// </summary>
    public const string UpdatePrintJob = @"mutation UpdateJobSpec($id: ID!, $spec: PrintSpecInput!) {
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
                                        }";

    /// <summary>
    /// Reads a job in one request. It returns the job's name, creation time, first-layer URL, slice
    /// count and z compensation, and the model's volume and thumbnail. It also returns the material
    /// with zResolutionDefault, its own slicerZCompensation and specs.override. The override block
    /// lists the same flat fields as the job's spec but has no layerOverrides, so per-layer values
    /// exist only on the job. With both blocks in one response, each job field can be compared with
    /// the material's field of the same name. The job id is not selected, since the caller already
    /// passes it.
    /// </summary>
    public const string GetJob = @"query JobInfoModelSpec($id: ID!) {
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
                                              }";

    /// <summary>
    /// Returns one scalar for the job id with no selection set, so the token is read straight from
    /// data.printReportToken.
    /// </summary>
    public const string GetPrintJobReportToken = @"query PrintReportToken($id: ID!) {
                                                           printReportToken(id: $id)
                                                         }";
  }
}
