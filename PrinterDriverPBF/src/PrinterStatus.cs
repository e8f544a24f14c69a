/*
 * Reads a printer's current status through the service wrapper and converts it to the service's
 * PrinterStatus model. PrinterStatusApi chooses a reader from the wrapper's API version, then
 * moves a leading HAF material to the end of the current job's material list. PrinterStatusApiV1
 * builds the status from the v1 model and includes a PrintJob only when the printer reports a
 * current job. StatusUtilsV2 holds converters from the v2 model for colors, units, results,
 * capabilities, states and warnings. Unknown enum values make them throw ApplicationException,
 * while null inputs to the nullable converters give null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PrinterService;

namespace PrinterDriverPBF
{
    internal class PrinterStatusApiV1
    {
        /// <summary>
        /// Makes one status call. The same MaterialInfo instance built from the loaded materials is
        /// both returned as MaterialInfo and given to the MaterialRemainingCalculator that
        /// estimates the job's material.
        /// </summary>
        public static async Task<PrinterStatus> GetStatus(IPrinterServiceWrapperPBF printerServiceWrapper)
        {
            var status = await printerServiceWrapper.GetStatusV1();
            // LoadedMaterials must not be null, since Select is called on it directly.
            var printerMaterialInfo = new MaterialInfo(status.LoadedMaterials.Select(StatusUtilsV1.CreateLoadedMaterialFromPBF));
            PrintJob printJob = null;
            if (status.CurrentJob != null)
            {
                // When a current job exists, its JobMaterialInfo must not be null either.
                var jobMaterialInfo = new JobMaterialInfo(status.CurrentJob.JobMaterialInfo.Select(StatusUtilsV1.CreateJobMaterialFromPBF));
                // Missing slice counts and progress become 0. Build times arrive in seconds and
                // are cast to ulong before dividing, so the division truncates: 150 seconds gives
                // 2 minutes, and anything under 60 seconds gives 0.
                printJob = new PrintJob
                {
                    CurrentSliceNumber = (ulong) (status.CurrentJob.CurrentSliceNumber ?? 0),
                    TotalNumberOfSlices = (ulong) (status.CurrentJob.TotalNumberOfSlices ?? 0),
                    StartTime = PrinterServiceWrapperUtils.UnixTimestampFromDatetime(status.CurrentJob.StartTime),
                    EndTime = PrinterServiceWrapperUtils.UnixTimestampFromDatetime(status.CurrentJob.EndTime),
                    SubmitTime = PrinterServiceWrapperUtils.UnixTimestampFromDatetime(status.CurrentJob.SubmitTime),
                    Filename = status.CurrentJob.Filename,
                    JobId = status.CurrentJob.JobId,
                    Progress = status.CurrentJob.Progress ?? 0,
                    Owner = status.CurrentJob.Owner,
                    JobMaterialEstimateInfo = new MaterialRemainingCalculator(printerMaterialInfo).Calculate(jobMaterialInfo, false),
                    ElapsedBuildTimeInMins = (ulong) (status.CurrentJob.ElapsedBuildTime ?? 0) / 60,
                    EstimatedBuildTimeInMins = (ulong) (status.CurrentJob.EstimatedBuildTime ?? 0) / 60,
                    GeneratedUniqueId = status.CurrentJob.GeneratedUniqueId,
                    JobMaterialInfo = jobMaterialInfo,
                    Warnings = StatusUtilsV1.CreateWarnings(status.CurrentJob.JobWarningInfo),
                    PrintResultStatus = StatusUtilsV1.PrintJobResultStatusFromPBF(status.CurrentJob.Result),
                    JobCapabilities = StatusUtilsV1.JobCapabilitiesFromPBF(status.CurrentJob.Capabilities)
                };
            }

            return new PrinterStatus
            {
                CurrentPrintJob = printJob,
                GenericState = StatusUtilsV1.GenericPrinterStateFromPBF(status.GenericState),
                State = Enum.GetName(typeof(GALSATO.Model.PrinterStatusPBF.GenericStateEnum), status.GenericState),
                MaterialInfo = printerMaterialInfo,
                Warnings =  StatusUtilsV1.CreateWarnings(status.WarningInfo),
                SystemTime = PrinterServiceWrapperUtils.UnixTimestampFromDatetime(status.SystemTime),
            };
        }
    }

    internal class PrinterStatusApi
    {
        /// <summary>
        /// SelectApiVersion is asked up to twice. A value of 1 picks the v1 reader and 2 picks the
        /// v2 reader; any other value, such as 3 or 0, picks the v3 reader.
        /// </summary>
        public static async Task<PrinterStatus> GetStatus(IPrinterServiceWrapperPBF printerServiceWrapper)
        {
            PrinterStatus status;
            if (printerServiceWrapper.SelectApiVersion() == 1)
                status = await PrinterStatusApiV1.GetStatus(printerServiceWrapper);
            else if(printerServiceWrapper.SelectApiVersion() == 2)
                status = await PrinterStatusApiV2.GetStatus(printerServiceWrapper);
            else
                status = await PrinterStatusApiV3.GetStatus(printerServiceWrapper);

            // An empty material list yields null and the reorder is skipped. With no current job
            // the null-conditional yields null and the reorder is skipped.
            var jobMaterialInfo = status.CurrentPrintJob?.JobMaterialInfo.JobMaterials.FirstOrDefault();
            // Only the first material is checked, so [HAF, A, B] becomes [A, B, HAF] while [A,
            // HAF] is left as is. The same object is removed and re-added, so the count does not
            // change.
            if (jobMaterialInfo?.Name == "HAF")
            {
                status.CurrentPrintJob.JobMaterialInfo.JobMaterials.RemoveAt(0);
                status.CurrentPrintJob.JobMaterialInfo.JobMaterials.Add(jobMaterialInfo);
            }
            return status;
        }
    }

    internal class StatusUtilsV2
    {
        /// <summary>
        /// Missing channels default to opaque black: a color with only R = 200 gives alpha 255, red
        /// 200, green 0 and blue 0. The color itself must not be null.
        /// </summary>
        private static MaterialColor CreateMaterialColorFromPBF(X3DAPIv2.Model.ColorPBF pbfColor)
        {
            return new MaterialColor
            {
                Alpha = (uint)(pbfColor.A ?? 255),
                Red = (uint)(pbfColor.R ?? 0),
                Green = (uint)(pbfColor.G ?? 0),
                Blue = (uint)(pbfColor.B ?? 0)
            };
        }

        /// <summary>
        /// Every loaded material is marked Active. OriginalAmount and RemainingAmount must have
        /// values, since .Value on an empty nullable throws InvalidOperationException. Both are
        /// scaled by the unit factor, so 2.5 kilograms becomes 2500 and 300 millilitres stays 300.
        /// </summary>
        public static LoadedMaterial CreateLoadedMaterialFromPBF(X3DAPIv2.Model.LoadedMaterialPBF pbfMaterial)
        {
            var dimension = new Dimension(pbfMaterial.Unit);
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
                RemainingAmount = pbfMaterial.RemainingAmount.Value * dimension.Factor
            };
        }

        /// <summary>
        /// Turns a unit enum into the dimension type, the multiplier for amounts and the display
        /// unit. The two constructors apply the same mapping, one to the loaded-material unit enum
        /// and one to the job-material unit enum.
        /// </summary>
        private class Dimension
        {
            public MaterialDimensionType Type { get; }
            public double Factor { get; }
            public string DisplayUnit { get; }

            public Dimension(X3DAPIv2.Model.LoadedMaterialPBF.UnitEnum unit)
            {
                switch (unit)
                {
                    case X3DAPIv2.Model.LoadedMaterialPBF.UnitEnum.MILLILITERSENUM:
                        Type = MaterialDimensionType.Volume;
                        Factor = 1d;
                        DisplayUnit = "mL";
                        break;
                    case X3DAPIv2.Model.LoadedMaterialPBF.UnitEnum.KILOGRAMSENUM:
                        Type = MaterialDimensionType.Mass;
                        Factor = 1000d;
                        DisplayUnit = "kg";
                        break;
                    default:
                        // Any unit other than millilitres or kilograms throws, so no amount is
                        // produced for it.
                        throw new ApplicationException($"Unrecognized LoadedMaterialPBF Unit: '{unit}'");
                }
            }

            public Dimension(X3DAPIv2.Model.JobMaterialPBF.UnitEnum unit)
            {
                switch (unit)
                {
                    case X3DAPIv2.Model.JobMaterialPBF.UnitEnum.MILLILITERSENUM:
                        Type = MaterialDimensionType.Volume;
                        Factor = 1d;
                        DisplayUnit = "mL";
                        break;
                    case X3DAPIv2.Model.JobMaterialPBF.UnitEnum.KILOGRAMSENUM:
                        Type = MaterialDimensionType.Mass;
                        Factor = 1000d;
                        DisplayUnit = "kg";
                        break;
                    default:
                        throw new ApplicationException($"Unrecognized JobMaterialPBF Unit: '{unit}'");
                }
            }
        }

        /// <summary>
        /// Works like CreateLoadedMaterialFromPBF but for a job: the remaining, consumed and
        /// estimated amounts must all have values and are scaled by the same unit factor. No Active
        /// flag is set.
        /// </summary>
        public static JobMaterial CreateJobMaterialFromPBF(X3DAPIv2.Model.JobMaterialPBF pbfMaterial)
        {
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
                EstimatedAmount = pbfMaterial.EstimatedAmount.Value * dimension.Factor
            };
        }

        /// <summary>
        /// A null result gives null. Fail, cancel and succeeded map to Failed, Cancelled and
        /// Success, and any other value falls out of the switch to the exception.
        /// </summary>
        public static PrintJobResultStatus? PrintJobResultStatusFromPBF(X3DAPIv2.Model.PrintJobPBF.ResultEnum? result)
        {
            if (result == null) return null;
            switch (result)
            {
                case X3DAPIv2.Model.PrintJobPBF.ResultEnum.FAILENUM:
                    return PrintJobResultStatus.Failed;
                case X3DAPIv2.Model.PrintJobPBF.ResultEnum.CANCELENUM:
                    return PrintJobResultStatus.Cancelled;
                case X3DAPIv2.Model.PrintJobPBF.ResultEnum.SUCCEEDEDENUM:
                    return PrintJobResultStatus.Success;
            }

            throw new ApplicationException($"Unrecognized PrintJobPBF Result: '{result}'");
        }

        /// <summary>
        /// Null capabilities give null. Otherwise all five capabilities are present as keys, with a
        /// missing flag read as false, and the dictionary is wrapped read-only so callers cannot
        /// change it.
        /// </summary>
        public static ReadOnlyDictionary<JobCapability, bool> JobCapabilitiesFromPBF(X3DAPIv2.Model.JobCapabilitiesPBF capabilities)
        {
            if (capabilities == null) return null;

            var capabilitiesDict = new Dictionary<JobCapability, bool>
            {
                {JobCapability.CanCancel, capabilities.CanCancel ?? false},
                {JobCapability.CanStop, capabilities.CanStop ?? false},
                {JobCapability.CanResume, capabilities.CanResume ?? false},
                {JobCapability.CanReprint, capabilities.CanReprint ?? false},
                {JobCapability.CanExportJobHistory, capabilities.CanExportJobHistory ?? false}
            };

            return new ReadOnlyDictionary<JobCapability, bool>(capabilitiesDict);
        }

        /// <summary>
        /// Maps each of the fourteen v2 states to the same-named generic state; any other value
        /// throws.
        /// </summary>
        public static GenericPrinterState GenericPrinterStateFromPBF(X3DAPIv2.Model.PrinterStatusPBF.GenericStateEnum genericState)
        {
            switch (genericState)
            {
                case X3DAPIv2.Model.PrinterStatusPBF.GenericStateEnum.IDLEENUM:
                    return GenericPrinterState.Idle;
                case X3DAPIv2.Model.PrinterStatusPBF.GenericStateEnum.SUBMITTINGENUM:
                    return GenericPrinterState.Submitting;
                case X3DAPIv2.Model.PrinterStatusPBF.GenericStateEnum.PREPARINGENUM:
                    return GenericPrinterState.Preparing;
                case X3DAPIv2.Model.PrinterStatusPBF.GenericStateEnum.AWAITINGPOWDERENUM:
                    return GenericPrinterState.AwaitingPowder;
                case X3DAPIv2.Model.PrinterStatusPBF.GenericStateEnum.AWAITINGSUPPORTENUM:
                    return GenericPrinterState.AwaitingSupport;
                case X3DAPIv2.Model.PrinterStatusPBF.GenericStateEnum.AWAITINGCANISTERENUM:
                    return GenericPrinterState.AwaitingCanister;
                case X3DAPIv2.Model.PrinterStatusPBF.GenericStateEnum.AWAITINGMATERIALSENUM:
                    return GenericPrinterState.AwaitingMaterials;
                case X3DAPIv2.Model.PrinterStatusPBF.GenericStateEnum.BUILDINGENUM:
                    return GenericPrinterState.Building;
                case X3DAPIv2.Model.PrinterStatusPBF.GenericStateEnum.COOLDOWNENUM:
                    return GenericPrinterState.Cooldown;
                case X3DAPIv2.Model.PrinterStatusPBF.GenericStateEnum.PAUSINGENUM:
                    return GenericPrinterState.Pausing;
                case X3DAPIv2.Model.PrinterStatusPBF.GenericStateEnum.PAUSEDENUM:
                    return GenericPrinterState.Paused;
                case X3DAPIv2.Model.PrinterStatusPBF.GenericStateEnum.RESUMINGENUM:
                    return GenericPrinterState.Resuming;
                case X3DAPIv2.Model.PrinterStatusPBF.GenericStateEnum.STOPPINGENUM:
                    return GenericPrinterState.Stopping;
                case X3DAPIv2.Model.PrinterStatusPBF.GenericStateEnum.STOPPEDENUM:
                    return GenericPrinterState.Stopped;
                default:
                    throw new ApplicationException($"Unrecognized PrinterStatusPBF GenericState: '{genericState}'");
            }
        }

        /// <summary>
        /// A null list gives null rather than an empty list. Each warning keeps only its message,
        /// with null passed as the second Warning argument.
        /// </summary>
        public static List<Warning> CreateWarnings(List<X3DAPIv2.Model.WarningPBF> warnings)
        {
            if (warnings == null) return null;
            return warnings.Select(warning => new Warning(warning.Message, null)).ToList();
        }
    }
}
