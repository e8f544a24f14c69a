/*
 * GraphQL documents for materials: copying, sharing, deleting, checking name uniqueness, and
 * reading and writing per-layer overrides. A shared selection, MaterialProperties, lists a
 * material's top-level fields and its full print-spec override block. The Create, Update,
 * UpdateLayerOverrides and Get documents splice that selection in by string concatenation. Those
 * four are static fields rather than constants, because a C# constant cannot contain a property
 * call, so they are built once when the class is initialized. The other documents are constants
 * with their own smaller selections.
 */
using System;

namespace ZaldeRio.Queries
{
    public class MaterialQueries
    {
        /// <summary>
        /// Declared as a mutation that returns a scalar, so it has no selection set. fileName is
        /// required and andDelete is optional.
        /// </summary>
        public const string GetUserLayerOverridesJson = @"
          mutation GetUserLayerOverridesJSON(
              $fileName: String!
              $andDelete: Boolean
            ) {
              getUserLayerOverridesJSON(
                fileName: $fileName,
                andDelete: $andDelete
              )
            }";

        /// <summary>
        /// Copies the material with the given id under a new, required name. It selects a reduced
        /// field set, without specs or color.
        /// </summary>
        public const string CopyMaterial = @"
          mutation CopyMaterial($id: ID!, $newMaterialName: String!) {
            copyMaterial(id: $id, newMaterialName: $newMaterialName) {
              id
              manufacturer
              name
              ownerId
              collectionId
              zResolutionMax
              zResolutionMin
              slicerZCompensation
              hasLayerOverrides
              modifiedAt
              published
            }
          }";

        /// <summary>
        /// Only the id comes back, so a caller that needs the material's state afterwards has to
        /// fetch it again, for example with Get.
        /// </summary>
        public const string ClearLayerOverrides = @"
          mutation DeleteMaterialLayerOverrides($id: ID!) {
              deleteMaterialLayerOverrides(id: $id) {
                id
              }
          }";

        /// <summary>
        /// $file is typed as the Upload scalar rather than a JSON value, so the sender has to
        /// attach the file itself. The response holds only the resulting fileName.
        /// </summary>
        public const string UpdateLayerOverridesOnPremise = @"
           mutation UploadMaterialLayerOverridesOnPremise($file: Upload!, $materialId: String!) {
              uploadMaterialLayerOverridesOnPremise(file: $file, materialId: $materialId) {
                fileName
              }
            }
        ";

        /// <summary>
        /// Reads a material by id but selects only the users it is shared with, each with id and
        /// name.
        /// </summary>
        public const string GetShares = @"
              query Material($id: ID!) {
                material(id: $id) {
                  id
                  users {
                    id
                    name
                  }
                }
              }";

        /// <summary>
        /// Takes a required list of user ids and returns the material's id and userIds.
        /// </summary>
        public const string Share = @"
                    mutation ShareMaterial($id: ID!, $userIds: [ID!]!) {
                      shareMaterial(id: $id, userIds: $userIds) {
                        id
                        userIds
                      }
                    }
                  ";

        public const string Delete = @"
                  mutation DeleteMaterial($id: ID!) {
                    deleteMaterial(id: $id) {
                      id
                    }
                  }";

        /// <summary>
        /// Returns a Boolean scalar with no selection set. excludeMaterialId is optional and passed
        /// straight through to the server field.
        /// </summary>
        public const string IsMaterialNameUnique = @"
              query isMaterialNameUnique($name: String!, $excludeMaterialId: ID) {
                isMaterialNameUnique(name: $name, excludeMaterialId: $excludeMaterialId)
              }
			";

        /// <summary>
        /// Returns a bare selection-set fragment with no enclosing braces, so it only makes sense
        /// inserted inside another field's braces. Every read of the property returns the same
        /// text.
        /// </summary>
        public static string MaterialProperties
        {
            get
            {
                // The specs.override block lists per-material print settings in snake_case, while
                // the nested layerOverrides entries use camelCase and carry a layerIndex. These
                // names must match the server schema exactly, because GraphQL validation rejects a
                // document that contains any unknown field.
                return @"
                                    id
                                    color
                                    published
                                    collectionId
                                    manufacturer
                                    name
                                    ownerId
                                    zResolutionDefault
                                    zResolutionMax
                                    zResolutionMin
                                    slicerZCompensation
                                    hasLayerOverrides
                                    modifiedAt
                                    deprecatedFbId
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
                                        step_model_cure_depth_coefficient
                                        step_model_exposure_delay
                                        step_model_exposure_duration
                                        step_model_pressure_duration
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
                                        material_z_extra_base_layers
                                        penetration_depth
                                        viscosity_default_cp
                                        critical_energy
                                        job_x_scale_factor
                                        job_y_scale_factor
                                        job_z_scale_factor
                                        gap_model_spacing
                                        gap_boundary_spacing
                                        layerOverrides {
                                          layerIndex
                                          acceleration
                                          advancementDelay
                                          approachTailDistance
                                          approachTailSpeed
                                          exposureDelay
                                          exposureDuration
                                          layerThickness
                                          edgeBuildingCompensation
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
                                      }
                                    }
                                ";
            }
        }


        /// <summary>
        /// Takes only the material id, with no file, and returns the full MaterialProperties
        /// selection.
        /// </summary>
        public static string UpdateLayerOverrides = @"
          mutation UpdateMaterialLayerOverrides($id: ID!) {
            updateMaterialLayerOverrides(id: $id) {
                        " + MaterialProperties + @"
            }
          }";

        /// <summary>
        /// name and zResolutionDefault are the only required variables, and override is typed
        /// PrintSpecInput. The concatenation places MaterialProperties directly inside
        /// addMaterial's braces.
        /// </summary>
        public static string Create = @"
                mutation AddMaterial($color: String, $collectionId: ID, $manufacturer: String, $name: String!, $zResolutionDefault: Int!, $zResolutionMax: Int, $zResolutionMin: Int, $slicerZCompensation: Float, $override: PrintSpecInput) {
                                  addMaterial(color: $color, collectionId: $collectionId, manufacturer: $manufacturer, name: $name, zResolutionDefault: $zResolutionDefault, zResolutionMax: $zResolutionMax, zResolutionMin: $zResolutionMin, slicerZCompensation: $slicerZCompensation, override: $override) {
                                   " + MaterialProperties + @"
                                  }
                                }";
        /// <summary>
        /// Every argument except id is nullable. note and recordHistory are extra arguments that do
        /// not appear in the selected result.
        /// </summary>
        public static string Update = @"
                mutation UpdateMaterial($id: ID!, $color: String, $manufacturer: String, $name: String, $zResolutionDefault: Int, $zResolutionMax: Int, $zResolutionMin: Int, $slicerZCompensation: Float, $override: PrintSpecInput, $note: String, $recordHistory: Boolean) {
                      updateMaterial(id: $id, color: $color, manufacturer: $manufacturer, name: $name, zResolutionDefault: $zResolutionDefault, zResolutionMax: $zResolutionMax, zResolutionMin: $zResolutionMin, slicerZCompensation: $slicerZCompensation, override: $override, note: $note, recordHistory: $recordHistory) {
                       " + MaterialProperties + @"
                      }
                    }";

        /// <summary>
        /// Takes a required list of ids and, after the shared selection, adds owner with id and
        /// name. ownerId is selected a second time here, but GraphQL merges identical field
        /// selections, so it still appears once per material.
        /// </summary>
        public static string Get = @"
                query Materials($ids: [ID!]!) {
                  materials(ids: $ids) {
                  " + MaterialProperties + @"
                    ownerId
                    owner {
                      id
                      name
                    }
                  }
                }";
    }
}
