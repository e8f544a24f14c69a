/*
 * Holds GraphQL operation texts for printer jobs: creating a job, listing a printer's jobs page by
 * page, deleting one and bumping one. Each constant is sent as the query text together with a
 * separate variables object, and that object's property names must match the $ names declared
 * here. Results are read by matching classes, such as JobData for the creation result keyed
 * createJob.
 */
using System;

namespace PrinterDriverORIGIN.Queries
{
    /// <summary>
    /// Has no access modifier, so the class is internal to its assembly.
    /// </summary>
    class JobsQuery
    {
        /// <summary>
        /// Variables ending in ! are required: invertY, materialId, modelId, printerIds,
        /// scaleToFit, zResolution and slicerZCompensation must be present and non-null, while
        /// texture, parts and tray may be left out. zResolution is an Int and slicerZCompensation a
        /// Float, matching CreateJobModel's int and float.
        /// </summary>
        public const string createJobQuery = @" 
                mutation CreateJob($invertY: Boolean!, $materialId: String!, $modelId: String!, $printerIds: [String!]!, $scaleToFit: Boolean!, $zResolution: Int!, $slicerZCompensation: Float!, $texture: String, $parts: [CreatePart], $tray: String) { 
                    createJob(invertY: $invertY, materialId: $materialId, modelId: $modelId, printerIds: $printerIds, scaleToFit: $scaleToFit, zResolution: $zResolution, slicerZCompensation: $slicerZCompensation, texture: $texture, parts: $parts, tray: $tray) { 
                            id
                            isReady
                            materialId
                            modelId
                            buildId
                            name
                            ownerId
                            printTime
                            printerIds
                            taskProgress
                            zResolution
                            slicerZCompensation
                            prints {
                            totalCount 
                              } 
                            } 
                           } ";

        /// <summary>
        /// Only id is required. jobsPageFirst limits the page size, and jobsPageBefore or
        /// jobsPageAfter take a cursor from a returned edge, so passing the last edge's cursor as
        /// jobsPageAfter fetches the next page. The printer's config block, including format, comes
        /// back alongside the jobs.
        /// </summary>
        public const string getJobs = @"
                query Printer($id: ID!, $jobsPageFirst: Int, $jobsPageBefore: String, $jobsPageAfter: String) {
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
                      }

                      jobs(first: $jobsPageFirst, before: $jobsPageBefore, after: $jobsPageAfter) {
                        edges {
                          node {
                            id
                            hasError
                            error {
                              error
                              error_stack
                              previous_state
                              friendlyError
                            }
                            isReady
                            numJobOrModelSlices
                            material {
                              id
                              name
                            }
                            model {
                              id
                              thumbnailUrl
                            }
                            name
                            owner {
                              id
                              name
                            }
                            prints {
                              totalCount
                            }
                            printTime
                            taskProgress
                            zResolution
                            tray {
                              name
                              width
                              length
                            }
                          }
                          cursor
                        }
                      }
                    }
                  }
                ";


        /// <summary>
        /// Deletion and bumping both name the printer by id and the job by jobId, and select only
        /// the returned id.
        /// </summary>
        public const string deleteJob = @"
                        mutation DeletePrinterJob($id: ID!, $jobId: String!) {
                        deletePrinterJob(id: $id, jobId: $jobId) {
                          id
                        }
                      }
                    ";

        public const string BumpJob = @"mutation BumpPrinterJob($id: ID!, $jobId: String!) {
                                            bumpPrinterJob(id: $id, jobId: $jobId) {
                                              id
                                            }
                                          }
                                        ";
    }
}
