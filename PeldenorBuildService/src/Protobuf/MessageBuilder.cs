/*
 * Turns service results into protobuf response messages, with one static factory for each response
 * type. Most copy their arguments straight into fields. A few convert: silhouette intersection
 * pairs become placement tuples, gender lists are copied item by item, time zones are read from
 * the local system, and printer time is formatted as round-trip text. No method keeps state
 * between calls.
 */
using PeldenorBuildService.BSUtil;
using Telnedex.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeldenorBuildService.Protobuf
{
    public static class MessageBuilder
    {
        public static GenerateCmbResponse BuildGenerateCMBResponse(CmbInfo cmbInfo)
        {
            return new GenerateCmbResponse
            {
                cmbInfo = cmbInfo,
            };
        }

        public static GeneratePurgePartResponse BuildGeneratePurgePartResponse(string cmbPath)
        {
            return new GeneratePurgePartResponse
            {
                filepath = cmbPath,
            };
        }

        public static MergeCmbsResponse BuildMergeCMBsResponse(CmbInfo cmbInfo)
        {
            return new MergeCmbsResponse
            {
                cmbInfo = cmbInfo,
            };
        }

        public static ExportSimulationDataResponse BuildExportSimulationDataResponse(string simulationDataFile)
        {
            return new ExportSimulationDataResponse
            {
                outputFile = simulationDataFile
            };
        }
        
        /// <summary>
        /// Returns a response with no fields set.
        /// </summary>
        public static GetAllMaterialsJsonResponse BuildGetAllMaterialsJsonResponse()
        {
            return new GetAllMaterialsJsonResponse();
        }

        public static GetPrinterFamiliesJsonResponse BuildGetPrinterFamiliesJsonResponse()
        {
            return new GetPrinterFamiliesJsonResponse();
        }

        /// <summary>
        /// Maps the tuple by position: Item1 to cmbInfo, Item2 to the delta vector and Item3 to the
        /// STL bounding box. A null tuple throws NullReferenceException.
        /// </summary>
        public static RotateCmbResponse BuildRotateCMBResponse(Tuple<CmbInfo, Vector, BoundingBox> result)
        {
            return new RotateCmbResponse
            {
                cmbInfo = result.Item1,
                delta = result.Item2,
                stlBoundingBox = result.Item3
            };
        }

        /// <summary>
        /// Each pair of toolpath indices becomes one PlacementTuple, in input order. For example,
        /// (2, 5) gives toolpath1 2 and toolpath2 5, and an empty sequence gives a response with no
        /// conflicts.
        /// </summary>
        public static ValidateSilhouettesResponse BuildValidateSilhouettesResponse(IEnumerable<Tuple<int, int>> intersections)
        {
            var response = new ValidateSilhouettesResponse();
            response.conflictingPlacements.AddRange(intersections.Select(tup =>
                new PlacementTuple {toolpath1 = tup.Item1, toolpath2 = tup.Item2}));
            return response;
        }

        /// <summary>
        /// zPauses travels beside the CMB info rather than inside it.
        /// </summary>
        public static GetCmbInfoResponse BuildGetCmbInfoResponse(CmbInfo cmbInfo, Int32Array zPauses)
        {
            return new GetCmbInfoResponse
            {
                cmbInfo = cmbInfo,
                zPauses = zPauses
            };
        }

        public static GetPrinterTypeInfoResponse BuildGetPrinterTypeInfoResponse(PrinterGender typeInfo)
        {
            return new GetPrinterTypeInfoResponse
            {
                typeInfo = typeInfo
            };
        }

        /// <summary>
        /// Copies every gender, then adds uninstalled printer types only when that list is non-null
        /// and non-empty. A null notInstalled leaves notinstalled empty, while a null allGenders
        /// throws.
        /// </summary>
        public static GetAllGendersResponse BuildGetAllGendersResponse(List<PrinterGender> allGenders, List<PrinterType> notInstalled, string version)
        {
            var response = new GetAllGendersResponse();
            foreach (var gender in allGenders)
                response.genders.Add(gender);
            if (notInstalled != null && notInstalled.Count > 0)
                foreach (var gender in notInstalled)
                    response.notinstalled.Add(gender);
            response.version = version;
            return response;
        }

        /// <summary>
        /// Both the error code and the message text pass through unchanged, including a null
        /// message.
        /// </summary>
        public static ErrorResponse BuildErrorResponse(ErrorCode errorCode, string errorMessage)
        {
            return new ErrorResponse()
            {
                error_code = errorCode,
                error_message = errorMessage
            };
        }

        /// <summary>
        /// threadStackTraces is passed through as text, such as the JSON from ThreadStackDump.
        /// </summary>
        public static ThreadsResponse BuildDumpThreadsResponse(string threadStackTraces)
        {
            return new ThreadsResponse()
            {
                threads = threadStackTraces
            };
        }

        public static MetricsResponse BuildMetricsResponse(string metricsData)
        {
            return new MetricsResponse()
            {
                metrics_data = metricsData
            };
        }

        public static HealthCheckResponse BuildHealthCheckResponse(string healthcheckData)
        {
            return new HealthCheckResponse()
            {
                healthcheck_data = healthcheckData
            };
        }

        public static GetVersionResponse BuildGetVersionResponse(string versionArg)
        {
            return new GetVersionResponse()
            {
                version = versionArg
            };
        }

        public static GetInsightVersionResponse BuildGetInsightVersionResponse(string version)
        {
            return new GetInsightVersionResponse()
            {
                insightVersion = version
            };
        }

        public static SetTclLogResponse BuildSetTclLogResponse(bool fileCreated)
        {
            return new SetTclLogResponse()
            {
                fileCreated = fileCreated
            };
        }

        public static GetUpdatePasswordResponse BuildGetUpdatePasswordResponse(string password)
        {
            return new GetUpdatePasswordResponse()
            {
                password = password
            };
        }

        /// <summary>
        /// Reports the machine's local time zone as current and lists every zone the system knows,
        /// copying only the display and standard names of each.
        /// </summary>
        public static GetTimeZonesResponse BuildGetTimeZonesResponse()
        {
            var current = new Telnedex.Model.TimeZone()
            {
                display_name = System.TimeZoneInfo.Local.DisplayName,
                standard_name = System.TimeZoneInfo.Local.StandardName
            };
            var response = new GetTimeZonesResponse()
            {
                current_time_zone = current
            };
            foreach (var zone in System.TimeZoneInfo.GetSystemTimeZones())
            {
                response.time_zones.Add(new Telnedex.Model.TimeZone()
                {
                    display_name = zone.DisplayName,
                    standard_name = zone.StandardName
                });
            }
            return response;
        }

        public static GetPrinterTimeResponse BuildGetPrinterTimeResponse(DateTime time, bool hasTimeZone)
        {
            // The O round-trip format writes ISO 8601 with seven fractional digits. It adds the
            // offset for local times, Z for UTC, and nothing when the kind is unspecified.
            return new GetPrinterTimeResponse()
            {
                date_time = time.ToString("O"),
                has_time_zone = hasTimeZone
            };
        }
    }
}
