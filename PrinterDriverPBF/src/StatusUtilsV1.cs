/*
 * Converts GALSATO (version 1) status objects into the common printer-status model through
 * stateless static mappers. Each material converter first builds a Dimension from the raw unit,
 * then uses its Factor to scale every amount, its Type for the dimension and its DisplayUnit as
 * the label. Colors, job results, capabilities, printer states and warnings are each mapped on
 * their own. Missing optional values get defaults or stay null, while an unknown enum value throws
 * ApplicationException and aborts the whole conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrinterService;

namespace PrinterDriverPBF
{
    /// <summary>
    /// Static helpers that map GALSATO (version 1) status types onto the common printer-status
    /// model; the shape matches StatusUtilsV3 but uses the GALSATO.Model types.
    /// </summary>
    internal class StatusUtilsV1
    {
        // LoadedMaterials

        private class Dimension
        {
            /// <summary>
            /// Model dimension for the raw unit: Ml maps to VOLUME and G maps to MASS.
            /// </summary>
            public MaterialDimensionType Type { get; }
            /// <summary>
            /// Multiplier applied to every raw amount of one material, 1.0 for millilitres and
            /// 1000.0 for grams.
            /// </summary>
            public double Factor { get; }
            /// <summary>
            /// Label set beside the scaled amount; it is chosen in each case and not computed from
            /// Factor.
            /// </summary>
            public string DisplayUnit { get; }

            /// <summary>
            /// Grams are scaled by 1000 and labelled "kg", matching StatusUtilsV3; changes must
            /// stay consistent across both versions so the model reports amounts alike.
            /// </summary>
            public Dimension(GALSATO.Model.LoadedMaterialPBF.UnitEnum unit)
            {
                switch (unit)
                {
                    case GALSATO.Model.LoadedMaterialPBF.UnitEnum.Ml:
                        Type = MaterialDimensionType.VOLUME;
                        Factor = 1.0;
                        DisplayUnit = "mL";
                        break;
                    case GALSATO.Model.LoadedMaterialPBF.UnitEnum.G:
                        Type = MaterialDimensionType.MASS;
                        // Example: 0.8 raw becomes 800.0 stored with DisplayUnit "kg".
                        Factor = 1000.0;
                        DisplayUnit = "kg";
                        break;
                    default:
                        // An unknown unit aborts the conversion of the whole status report.
                        throw new ApplicationException($"Unrecognized {nameof(GALSATO.Model.LoadedMaterialPBF)} {nameof(GALSATO.Model.LoadedMaterialPBF.Unit)}: '{unit}'");
                }
            }

            /// <summary>
            /// Repeats the loaded-material mapping for JobMaterialPBF's own unit enum. A change to
            /// one constructor must be mirrored in the other, or loaded and job amounts for the
            /// same material would end up on different scales.
            /// </summary>
            public Dimension(GALSATO.Model.JobMaterialPBF.UnitEnum unit)
            {
                switch (unit)
                {
                    case GALSATO.Model.JobMaterialPBF.UnitEnum.Ml:
                        Type = MaterialDimensionType.VOLUME;
                        Factor = 1.0;
                        DisplayUnit = "mL";
                        break;
                    case GALSATO.Model.JobMaterialPBF.UnitEnum.G:
                        Type = MaterialDimensionType.MASS;
                        // Example: a raw job amount of 1.5 in grams becomes 1500.0 labelled "kg",
                        // the same scale the loaded-material path uses.
                        Factor = 1000.0;
                        DisplayUnit = "kg";
                        break;
                    default:
                        // An unknown job unit throws just as an unknown loaded unit does, so one
                        // bad job material fails the whole job conversion.
                        throw new ApplicationException($"Unrecognized {nameof(GALSATO.Model.JobMaterialPBF)} {nameof(GALSATO.Model.JobMaterialPBF.Unit)}: '{unit}'");
                }
            }
        }

        /// <summary>
        /// Absent alpha means fully opaque (255); absent color channels mean 0. The color object
        /// itself must not be null.
        /// </summary>
        private static MaterialColor CreateMaterialColorFromPBF(GALSATO.Model.ColorPBF pbfColor)
        {
            // Casting each channel to uint? keeps a missing value as null so that ?? can apply the
            // default. Example: A null, R 200, G null and B 10 give Alpha 255, Red 200, Green 0
            // and Blue 10.
            return new MaterialColor
            {
                Alpha = (uint?)pbfColor.A ?? 255,
                Red = (uint?)pbfColor.R ?? 0,
                Green = (uint?)pbfColor.G ?? 0,
                Blue = (uint?)pbfColor.B ?? 0,
            };
        }

        /// <summary>
        /// Always marked Active; both amounts must be non-null or Value throws.
        /// </summary>
        public static LoadedMaterial CreateLoadedMaterialFromPBF(GALSATO.Model.LoadedMaterialPBF pbfMaterial)
        {
            // The Dimension is built before any amount is read, so an unrecognized unit throws
            // before the null amounts are ever checked.
            var dimension = new Dimension(pbfMaterial.Unit);
            // Both amounts use the same factor, so their ratio is unchanged. Example: in grams,
            // raw 0.5 original and 0.2 remaining become 500.0 and 200.0 labelled "kg".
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

        /// <summary>
        /// All three amounts must be present; any null amount throws from Value.
        /// </summary>
        public static JobMaterial CreateJobMaterialFromPBF(GALSATO.Model.JobMaterialPBF pbfMaterial)
        {
            // As in the loaded path, the unit is resolved first and the same Factor scales all
            // three amounts below.
            var dimension = new Dimension(pbfMaterial.Unit);

            // Unlike LoadedMaterial, there is no Active flag and no OriginalAmount; instead
            // RemainingAmount, ConsumedAmount and EstimatedAmount are all scaled the same way.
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

        public static PrintJobResultStatus? PrintJobResultStatusFromPBF(GALSATO.Model.PrintJobPBF.ResultEnum? result)
        {
            // No result yet is reported as null, leaving the job's result status unset.
            if (result == null)
            {
                return null;
            }

            // Once null is ruled out, the nullable value is matched against the three known
            // results, and any other value reaches default.
            switch (result)
            {
                case GALSATO.Model.PrintJobPBF.ResultEnum.Success:
                    return PrintJobResultStatus.Success;

                case GALSATO.Model.PrintJobPBF.ResultEnum.Error:
                    return PrintJobResultStatus.Error;

                case GALSATO.Model.PrintJobPBF.ResultEnum.Stopped:
                    return PrintJobResultStatus.Stopped;

                default:
                    // A defined but unmapped result throws instead of being reported as an unset
                    // status.
                    throw new ApplicationException($"Unrecognized {nameof(GALSATO.Model.PrintJobPBF)} {nameof(GALSATO.Model.PrintJobPBF.Result)}: '{result}'");
            }
        }

        public static System.Collections.ObjectModel.ReadOnlyDictionary<JobCapability, bool> JobCapabilitiesFromPBF(GALSATO.Model.JobCapabilitiesPBF capabilities)
        {
            // Null capabilities stay null so "not reported" differs from "all false".
            if (capabilities == null)
            {
                return null;
            }

            // Unset flags default to not allowed.
            var dict = new Dictionary<JobCapability, bool>
            {
                { JobCapability.CanCancel, capabilities.CanCancel ?? false },
                { JobCapability.CanStop, capabilities.CanStop ?? false },
                { JobCapability.CanResume, capabilities.CanResume ?? false },
                { JobCapability.CanReprint, capabilities.CanReprint ?? false },
                { JobCapability.CanExportJobHistory, capabilities.CanExportJobHistory ?? false },
            };

            // The wrapper stops callers from changing the mapped flags. The dictionary always
            // holds exactly five keys, one for each capability listed above.
            return new System.Collections.ObjectModel.ReadOnlyDictionary<JobCapability, bool>(dict);
        }

        // PrinterStatus

        public static GenericPrinterState GenericPrinterStateFromPBF(GALSATO.Model.PrinterStatusPBF.GenericStateEnum genericState)
        {
            // A state missing from this switch throws instead of falling back to a default state.
            switch (genericState)
            {
                // Each service state maps one-to-one to the model state with the same name, so
                // adding a state means adding a case here.
                case GALSATO.Model.PrinterStatusPBF.GenericStateEnum.Initializing:
                    return GenericPrinterState.Initializing;

                case GALSATO.Model.PrinterStatusPBF.GenericStateEnum.ServiceReady:
                    return GenericPrinterState.ServiceReady;

                case GALSATO.Model.PrinterStatusPBF.GenericStateEnum.Error:
                    return GenericPrinterState.Error;

                case GALSATO.Model.PrinterStatusPBF.GenericStateEnum.Printing:
                    return GenericPrinterState.Printing;

                case GALSATO.Model.PrinterStatusPBF.GenericStateEnum.Pausing:
                    return GenericPrinterState.Pausing;

                case GALSATO.Model.PrinterStatusPBF.GenericStateEnum.Resuming:
                    return GenericPrinterState.Resuming;

                case GALSATO.Model.PrinterStatusPBF.GenericStateEnum.Paused:
                    return GenericPrinterState.Paused;

                case GALSATO.Model.PrinterStatusPBF.GenericStateEnum.Canceling:
                    return GenericPrinterState.Canceling;

                case GALSATO.Model.PrinterStatusPBF.GenericStateEnum.Stopping:
                    return GenericPrinterState.Stopping;

                case GALSATO.Model.PrinterStatusPBF.GenericStateEnum.Cleaning:
                    return GenericPrinterState.Cleaning;

                case GALSATO.Model.PrinterStatusPBF.GenericStateEnum.Shutdown:
                    return GenericPrinterState.Shutdown;

                case GALSATO.Model.PrinterStatusPBF.GenericStateEnum.Maintenance:
                    return GenericPrinterState.Maintenance;

                case GALSATO.Model.PrinterStatusPBF.GenericStateEnum.Loading:
                    return GenericPrinterState.Loading;

                case GALSATO.Model.PrinterStatusPBF.GenericStateEnum.Unloading:
                    return GenericPrinterState.Unloading;

                default:
                    // The message carries both the type name and the raw value, so the failing
                    // state appears in the exception text.
                    throw new ApplicationException($"Unrecognized {nameof(GALSATO.Model.PrinterStatusPBF)} {nameof(GALSATO.Model.PrinterStatusPBF.GenericState)}: '{genericState}'");
            }

        }

        /// <summary>
        /// Null input returns null, an empty list returns an empty list, and otherwise one Warning
        /// is made per entry in the original order.
        /// </summary>
        public static List<Warning> CreateWarnings(List<GALSATO.Model.WarningDetailsPBF> warnings)
        {
            if (warnings == null)
            {
                return null;
            }

            // Arguments are copied into an array when present; null arguments stay null.
            return warnings.Select(warning => new Warning(warning.Message, warning.Arguments?.ToArray())).ToList();
        }
    }
}
