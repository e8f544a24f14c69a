/*
 * Holds the state of one print job and derives progress figures from it. Stored values such as
 * estimates, elapsed minutes, consumed material and layer counts are set through plain properties.
 * The read-only properties recompute time remaining, estimated completion, material remaining and
 * four completion percentages on every read. A non-null CompletionDateTime forces the remaining
 * values to zero, and a null progress value falls back to the full estimate or to zero percent.
 * ToString writes both stored and derived values as several lines of text.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;

namespace FDMStatusTypes
{
    public class JobItem
    {
        public JobItem()
        {
        }

        /// <summary>
        /// Sets the identity, timing, estimate, tip and material values only. Owner, comments,
        /// extents, progress values and warning flags keep their defaults (null, zero or false)
        /// until assigned.
        /// </summary>
        public JobItem(string name, string jobId, DateTime printerSystemTime, DateTime submitDateTime,
            int estBuildTimeMins, double estModelMaterial, double estSupportMaterial, string modelTip, string supportTip,
            string modelMaterial, string supportMaterial, double sliceHeight, bool confidential)
        {
            Name = name;
            JobId = jobId;

            PrinterSystemTime = printerSystemTime;
            SubmitDateTime = submitDateTime;

            EstBuildTimeMins = estBuildTimeMins;
            EstModelMaterialVol = estModelMaterial;
            EstSupportMaterialVol = estSupportMaterial;
            ModelTip = modelTip;
            SupportTip = supportTip;
            ModelMaterial = modelMaterial;
            SupportMaterial = supportMaterial;
            SliceHeight = sliceHeight;
            Confidential = confidential;
        }

        public double SliceHeight { get; set; }
        public string Name { get; set; }
        public string JobId { get; set; }
        public string Owner { get; set; }
        public bool Confidential { get; set; }
        public string PackList { get; set; }
        public string Comment { get; set; }
        public DateTime PrinterSystemTime { get; set; }
        public DateTime SubmitDateTime { get; set; }
        public short? QueueIndex { get; set; }
        public int EstBuildTimeMins { get; set; }
        public double EstModelMaterialVol { get; set; }
        public double EstSupportMaterialVol { get; set; }
        public int? TotalLayers { get; set; }
        public string ModelTip { get; set; }
        public string SupportTip { get; set; }
        public string WrittenBy { get; set; }
        public string ModelMaterial { get; set; }
        public string SupportMaterial { get; set; }

        public double MinX { get; set; }
        public double MinY { get; set; }
        public double MinZ { get; set; }

        public double MaxX { get; set; }
        public double MaxY { get; set; }
        public double MaxZ { get; set; }

        public DateTime? StartDateTime { get; set; }
        public DateTime? CompletionDateTime { get; set; }

        public string CompletionStatus { get; set; }

        public int? ElapsedBuildTimeMins { get; set; }

        /// <summary>
        /// Resolves in order. With no elapsed time, the full estimate is returned. With a
        /// completion time, 0 is returned. If the elapsed minutes exceed the estimate, 0 is
        /// returned. Otherwise the difference is returned: estimate 120 and elapsed 45 give 75. The
        /// result is never negative.
        /// </summary>
        public int TimeRemainingMins => ElapsedBuildTimeMins == null
            ? EstBuildTimeMins
            : (CompletionDateTime != null
                ? 0
                : (ElapsedBuildTimeMins.Value > EstBuildTimeMins
                    ? 0
                    : EstBuildTimeMins - ElapsedBuildTimeMins.Value));

        /// <summary>
        /// Counts forward from the printer's own reported clock rather than the local clock.
        /// Printer time 10:00 with 75 minutes remaining gives 11:15.
        /// </summary>
        public DateTime? EstCompletionDateTime
        {
            get
            {
                // A finished job has an actual completion time instead, so no estimate is given.
                if (CompletionDateTime != null)
                {
                    return null;
                }

                return PrinterSystemTime.AddMinutes(TimeRemainingMins);
            }
        }

        public double? ModelMaterialConsumed { get; set; }
        public double? SupportMaterialConsumed { get; set; }

        /// <summary>
        /// Follows the same order as TimeRemainingMins, but uses &gt;=. A job with estimate 50.0
        /// and 12.5 consumed has 37.5 left. Once consumption reaches the estimate, or the job
        /// completes, the result is 0.
        /// </summary>
        public double ModelMaterialRemaining => ModelMaterialConsumed == null
            ? EstModelMaterialVol
            : (CompletionDateTime != null
                ? 0
                : (ModelMaterialConsumed.Value >= EstModelMaterialVol
                    ? 0
                    : (EstModelMaterialVol - ModelMaterialConsumed.Value)));

        /// <summary>
        /// Mirrors ModelMaterialRemaining for the support values.
        /// </summary>
        public double SupportMaterialRemaining => SupportMaterialConsumed == null
            ? EstSupportMaterialVol
            : (CompletionDateTime != null
                ? 0
                : (SupportMaterialConsumed.Value >= EstSupportMaterialVol
                    ? 0
                    : (EstSupportMaterialVol - SupportMaterialConsumed.Value)));

        public int? CurrentLayer { get; set; }

        /// <summary>
        /// Reads 0 until elapsed time is known. The elapsed &gt;= estimate test comes before the
        /// division, so an estimate of 0 yields 100 rather than dividing by zero. A completed job
        /// also reads 100 through TimeRemainingMins being 0. Elapsed 45 of 120 gives 37.5.
        /// </summary>
        public double PctCompleteTime => ElapsedBuildTimeMins == null
            ? 0
            : (ElapsedBuildTimeMins.Value >= EstBuildTimeMins
                ? 100
                : (TimeRemainingMins == 0
                    ? 100
                    : (((double)ElapsedBuildTimeMins.Value) / EstBuildTimeMins) * 100));

        /// <summary>
        /// Zero or missing TotalLayers returns 0, which avoids division by zero. Layer 30 of 200
        /// gives 15. A current layer at or past the total gives 100.
        /// </summary>
        public double PctCompleteLayer => CurrentLayer == null || TotalLayers == null || TotalLayers == 0
            ? 0
            : (CurrentLayer >= TotalLayers
                ? 100
                : (((double)CurrentLayer.Value) / TotalLayers.Value) * 100);

        /// <summary>
        /// An estimate of 0 returns 0 instead of dividing. Consumption 12.5 of 50.0 gives 25.
        /// Unlike the time percentage, a completion time does not force this to 100.
        /// </summary>
        public double PctCompleteModelMaterial => ModelMaterialConsumed == null || EstModelMaterialVol == 0
            ? 0
            : (ModelMaterialConsumed.Value >= EstModelMaterialVol
                ? 100
                : (ModelMaterialConsumed.Value / EstModelMaterialVol) * 100);

        public double PctCompleteSupportMaterial => SupportMaterialConsumed == null || EstSupportMaterialVol == 0
            ? 0
            : (SupportMaterialConsumed.Value >= EstSupportMaterialVol
                ? 100
                : (SupportMaterialConsumed.Value / EstSupportMaterialVol) * 100);

        public bool ModelOOMWarning { get; set; }
        public bool ModelOOMNextCartWarning { get; set; }
        public bool SupportOOMWarning { get; set; }
        public bool SupportOOMNextCartWarning { get; set; }
        public bool ModelWillAutoChangeover { get; set; }
        public bool SupportWillAutoChangeover { get; set; }
        public bool ChangeModelMaterialWarning { get; set; }
        public string[] ChangeModelMaterialWarningArgs { get; set; }
        public bool ChangeSupportMaterialWarning { get; set; }
        public string[] ChangeSupportMaterialWarningArgs { get; set; }
        public bool ChangeModelTipWarning { get; set; }
        public string[] ChangeModelTipWarningArgs { get; set; }
        public bool ChangeSupportTipWarning { get; set; }
        public string[] ChangeSupportTipWarningArgs { get; set; }

        /// <summary>
        ///     Create a new JobItem object that is a deep copy of this one
        /// </summary>
        /// <returns>deep copy of self</returns>
        public JobItem DeepCopy()
        {
            // MemberwiseClone copies field by field. The four warning-argument string arrays are
            // therefore the same array objects in the copy and the original, so changing an
            // element of one shows in the other. Strings and value types need no further copying.
            return (JobItem)MemberwiseClone();
        }


        /// <summary>
        ///     Formatted output of this object
        /// </summary>
        /// <returns>formatted output of this object's fields</returns>
        public override string ToString()
        {
            // Derived properties such as TimeRemainingMins and the percentages are evaluated at
            // the moment of formatting, so the text reflects the values at that moment.
            var sb = new StringBuilder(string.Format("JobItem.  Name=[{0}]", Name));
            sb.AppendFormat(", SubmitDateTime=[{0}]", SubmitDateTime);
            sb.AppendFormat(", EstBuildTimeMins=[{0}]", EstBuildTimeMins);
            sb.AppendFormat(", EstModelMaterialVol=[{0}]", EstModelMaterialVol);
            sb.AppendFormat(", EstSupportMaterialVol=[{0}]", EstSupportMaterialVol);
            sb.AppendFormat(", ModelTip=[{0}]", ModelTip);
            sb.AppendFormat(", SupportTip=[{0}]", SupportTip);
            sb.AppendFormat(", ModelMaterial=[{0}]", ModelMaterial);
            sb.AppendFormat(", SupportMaterial=[{0}]", SupportMaterial);

            sb.AppendLine();
            sb.AppendFormat("  Owner=[{0}]", Owner);
            sb.AppendFormat(", PackList=[{0}]", PackList);

            sb.AppendLine();
            sb.AppendFormat("  Comment=[{0}]", Comment);
            sb.AppendFormat(", QueueIndex=[{0}]", QueueIndex);
            sb.AppendFormat(", TotalLayers=[{0}]", TotalLayers);
            sb.AppendFormat(", WrittenBy=[{0}]", WrittenBy);

            sb.AppendLine();
            sb.AppendFormat("  MinX={0}, MinY={1}, MinZ={2}", MinX, MinY, MinZ);
            sb.AppendFormat(", MaxX={0}, MaxY={1}, MaxZ={2}", MaxX, MaxY, MaxZ);

            sb.AppendLine();
            sb.AppendFormat("  StartDateTime=[{0}], ElapsedBuildTimeMins=[{1}], TimeRemainingMins=[{2}]", StartDateTime,
                ElapsedBuildTimeMins, TimeRemainingMins);

            sb.AppendLine();
            sb.AppendFormat("  EstCompletionDateTime=[{0}], CompletionDateTime[{1}], ModelMaterialConsumed=[{2}], SupportMaterialConsumed=[{3}]",
                EstCompletionDateTime, CompletionDateTime, ModelMaterialConsumed, SupportMaterialConsumed);

            sb.AppendLine();
            sb.AppendFormat("  CompletionStatus=[{0}]", CompletionStatus);

            sb.AppendLine();
            sb.AppendFormat("  ModelMaterialRemaining=[{0}], SupportMaterialRemaining=[{1}]", ModelMaterialRemaining,
                SupportMaterialRemaining);

            sb.AppendLine();
            sb.AppendFormat("  CurrentLayer=[{0}], PctCompleteTime=[{1}], PctCompleteLayer=[{2}]", CurrentLayer,
                PctCompleteTime, PctCompleteLayer);

            sb.AppendLine();
            sb.AppendFormat("  PctCompleteModelMaterial=[{0}], PctCompleteSupportMaterial=[{1}]",
                PctCompleteModelMaterial, PctCompleteSupportMaterial);

            sb.AppendFormat("  ModelOOMWarning=[{0}], SupportOOMWarning=[{1}]", ModelOOMWarning, SupportOOMWarning);
            sb.AppendFormat("  ModelWillAutoChangeover=[{0}], SupportWillAutoChangeover=[{1}]", ModelWillAutoChangeover,
                SupportWillAutoChangeover);

            return sb.ToString();
        }
    }
}
