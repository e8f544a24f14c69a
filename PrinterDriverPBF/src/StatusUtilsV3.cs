/*
 * Translates version-3 printer status models into the driver's PrinterService types. The private
 * Dimension class picks a dimension type, a multiplier and a display label from the source unit.
 * Loaded and job materials both multiply their amounts by that multiplier. The other static
 * helpers map enums one-to-one, default missing capability flags to false and copy warning
 * messages. Any unrecognized enum value throws ApplicationException instead of passing through.
 */
using PrinterService;
using System;
using System.Collections.Generic;
using System.Linq;
using X3DAPIv3.Model;

namespace PrinterDriverPBF
{
    internal class StatusUtilsV3
    {
        // LoadedMaterials

        private class Dimension
        {
            public MaterialDimensionType Type { get; }
            public double Factor { get; }
            public string DisplayUnit { get; }

            /// <summary>
            /// Ml keeps amounts unchanged (factor 1.0, so 250 stays 250). Any unit other than Ml or
            /// G throws ApplicationException, which aborts the whole status conversion.
            /// </summary>
            public Dimension(LoadedMaterialPBF.UnitEnum unit)
            {
                switch (unit)
                {
                    case LoadedMaterialPBF.UnitEnum.Ml:
                        Type = MaterialDimensionType.VOLUME;
                        Factor = 1.0;
                        DisplayUnit = "mL";
                        break;
                    case LoadedMaterialPBF.UnitEnum.G:
                        Type = MaterialDimensionType.MASS;
                        Factor = 1000.0;
                        DisplayUnit = "kg";
                        break;
                    default:
                        throw new ApplicationException($"Unrecognized {nameof(LoadedMaterialPBF)} {nameof(LoadedMaterialPBF.Unit)}: '{unit}'");
                }
            }

            /// <summary>
            /// This applies the same mapping as the loaded-material constructor, but over the
            /// job-material unit enum, which is a separate type.
            /// </summary>
            public Dimension(JobMaterialPBF.UnitEnum unit)
            {
                switch (unit)
                {
                    case JobMaterialPBF.UnitEnum.Ml:
                        Type = MaterialDimensionType.VOLUME;
                        Factor = 1.0;
                        DisplayUnit = "mL";
                        break;
                    case JobMaterialPBF.UnitEnum.G:
                        Type = MaterialDimensionType.MASS;
                        Factor = 1000.0;
                        DisplayUnit = "kg";
                        break;
                    default:
                        throw new ApplicationException($"Unrecognized {nameof(JobMaterialPBF)} {nameof(JobMaterialPBF.Unit)}: '{unit}'");
                }
            }
        }

        /// <summary>
        /// Missing alpha defaults to 255 and missing channels to 0. For example, a color with only
        /// R set to 200 becomes alpha 255, red 200, green 0, blue 0.
        /// </summary>
        private static MaterialColor CreateMaterialColorFromPBF(ColorPBF pbfColor)
        {
            return new MaterialColor
            {
                Alpha = (uint?) pbfColor.A ?? 255,
                Red = (uint?) pbfColor.R ?? 0,
                Green = (uint?) pbfColor.G ?? 0,
                Blue = (uint?) pbfColor.B ?? 0,
            };
        }

        public static LoadedMaterial CreateLoadedMaterialFromPBF(LoadedMaterialPBF pbfMaterial)
        {
            // This is built first, so an unrecognized unit throws before any field is copied.
            var dimension = new Dimension(pbfMaterial.Unit);
            // Active is always true. OriginalAmount and RemainingAmount are read with .Value, so
            // both must be present or InvalidOperationException is thrown.
            return new LoadedMaterial
            {
                Active = true,
                BaseName = pbfMaterial.BaseName,
                Color = CreateMaterialColorFromPBF(pbfMaterial.Color),
                Dimension = dimension.Type,
                DisplayUnit = dimension.DisplayUnit,
                DisplayName = pbfMaterial.DisplayName,
                Name = pbfMaterial.Name,
                OriginalAmount = pbfMaterial.OriginalAmount.Value * dimension.Factor,
                RemainingAmount = pbfMaterial.RemainingAmount.Value * dimension.Factor,
            };
        }

        public static JobMaterial CreateJobMaterialFromPBF(JobMaterialPBF pbfMaterial)
        {
            // Remaining, consumed and estimated amounts are read with .Value and must be present.
            // Each is scaled by the same factor as loaded materials, so job and loaded amounts
            // stay in matching units when the remaining-material calculation compares them.
            var dimension = new Dimension(pbfMaterial.Unit);
            return new JobMaterial
            {
                BaseName = pbfMaterial.BaseName,
                Color = CreateMaterialColorFromPBF(pbfMaterial.Color),
                Dimension = dimension.Type,
                DisplayUnit = dimension.DisplayUnit,
                DisplayName = pbfMaterial.DisplayName,
                Name = pbfMaterial.Name,
                RemainingAmount = pbfMaterial.RemainingAmount.Value * dimension.Factor,
                ConsumedAmount = pbfMaterial.ConsumedAmount.Value * dimension.Factor,
                EstimatedAmount = pbfMaterial.EstimatedAmount.Value * dimension.Factor,
            };
        }

        // PrintJob

        public static PrintJobResultStatus? PrintJobResultStatusFromPBF(PrintJobPBF.ResultEnum? result)
        {
            // A null result passes through as null, leaving the job's PrintResultStatus unset
            // instead of throwing.
            if (result == null)
            {
                return null;
            }

            switch (result)
            {
                case PrintJobPBF.ResultEnum.Success:
                    return PrintJobResultStatus.Success;

                case PrintJobPBF.ResultEnum.Error:
                    return PrintJobResultStatus.Error;

                case PrintJobPBF.ResultEnum.Stopped:
                    return PrintJobResultStatus.Stopped;

                // Any result other than the three listed throws.
                default:
                    throw new ApplicationException($"Unrecognized {nameof(PrintJobPBF)} {nameof(PrintJobPBF.Result)}: '{result}'");
            }
        }

        public static System.Collections.ObjectModel.ReadOnlyDictionary<JobCapability, bool> JobCapabilitiesFromPBF(JobCapabilitiesPBF capabilities)
        {
            // Null capabilities give null rather than an empty dictionary.
            if (capabilities == null)
            {
                return null;
            }

            // This always holds all five keys, and each missing flag counts as false. A job
            // reporting only CanCancel as true yields CanCancel true and the other four false.
            var dict = new Dictionary<JobCapability, bool>
            {
                { JobCapability.CanCancel, capabilities.CanCancel ?? false },
                { JobCapability.CanStop, capabilities.CanStop ?? false },
                { JobCapability.CanResume, capabilities.CanResume ?? false },
                { JobCapability.CanReprint, capabilities.CanReprint ?? false },
                { JobCapability.CanExportJobHistory, capabilities.CanExportJobHistory ?? false },
            };

            // The dictionary is wrapped read-only so callers cannot add or change capabilities.
            return new System.Collections.ObjectModel.ReadOnlyDictionary<JobCapability, bool>(dict);
        }

        // PrinterStatus

        public static GenericPrinterState GenericPrinterStateFromPBF(PrinterStatusPBF.GenericStateEnum genericState)
        {
            // Each of the fourteen listed states maps to the driver state of the same name. Any
            // other value, such as an integer cast to the enum, throws.
            switch (genericState)
            {
                case PrinterStatusPBF.GenericStateEnum.Initializing:
                    return GenericPrinterState.Initializing;

                case PrinterStatusPBF.GenericStateEnum.ServiceReady:
                    return GenericPrinterState.ServiceReady;

                case PrinterStatusPBF.GenericStateEnum.Error:
                    return GenericPrinterState.Error;

                case PrinterStatusPBF.GenericStateEnum.Printing:
                    return GenericPrinterState.Printing;

                case PrinterStatusPBF.GenericStateEnum.Pausing:
                    return GenericPrinterState.Pausing;

                case PrinterStatusPBF.GenericStateEnum.Resuming:
                    return GenericPrinterState.Resuming;

                case PrinterStatusPBF.GenericStateEnum.Paused:
                    return GenericPrinterState.Paused;

                case PrinterStatusPBF.GenericStateEnum.Canceling:
                    return GenericPrinterState.Canceling;

                case PrinterStatusPBF.GenericStateEnum.Stopping:
                    return GenericPrinterState.Stopping;

                case PrinterStatusPBF.GenericStateEnum.Cleaning:
                    return GenericPrinterState.Cleaning;

                case PrinterStatusPBF.GenericStateEnum.Shutdown:
                    return GenericPrinterState.Shutdown;

                case PrinterStatusPBF.GenericStateEnum.Maintenance:
                    return GenericPrinterState.Maintenance;

                case PrinterStatusPBF.GenericStateEnum.Loading:
                    return GenericPrinterState.Loading;

                case PrinterStatusPBF.GenericStateEnum.Unloading:
                    return GenericPrinterState.Unloading;

                default:
                    throw new ApplicationException($"Unrecognized {nameof(PrinterStatusPBF)} {nameof(PrinterStatusPBF.GenericState)}: '{genericState}'");
            }

        }

        public static List<Warning> CreateWarnings(List<WarningPBF> warnings)
        {
            // Null input gives null, not an empty list, so callers can tell a missing warning list
            // apart from an empty one.
            if (warnings == null)
            {
                return null;
            }

            // Only each warning's Message is kept, in the original order.
            return warnings.Select(warning => new Warning(warning.Message)).ToList();
        }
    }
}
