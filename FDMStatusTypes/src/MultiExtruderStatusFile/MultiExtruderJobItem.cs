/*
 * Holds the data for one multi-material print job and for each material and extruder it uses, as
 * filled in by the status parsers. The job's time and layer figures are derived on read from the
 * stored estimate, elapsed time, completion time and layer counts rather than stored. Per-material
 * warning flags and their argument arrays are plain settable slots, set from outside, for example
 * by the queue extractor's out-of-material check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FDMStatusTypes.MultiExtruderStatusFile
{
    /// <summary>
    /// One material loaded on one extruder for a job, with the amounts the job needs and the
    /// extruder's temperature offset.
    /// </summary>
    public class MaterialExtruderInfo
    {
        public MaterialExtruderInfo()
        {
        }

        /// <summary>
        /// MaterialType is not set here, so it stays at Model, the enum's first value, until the
        /// caller sets it.
        /// </summary>
        public MaterialExtruderInfo(string materialName, string materialID, string extruderHotEndName, double estTotalMaterialForJob, double estRemainingForJob, float extruderTempOffset)
        {
            MaterialName = materialName;
            MaterialID = materialID;
            ExtruderHotEndName = extruderHotEndName;
            EstTotalMaterialForJob = estTotalMaterialForJob;
            EstRemainingForJob = estRemainingForJob;
            ExtruderTempOffset = extruderTempOffset;
        }

        public string MaterialName { get; set; }
        public string MaterialID { get; set; }

        public double EstTotalMaterialForJob { get; set; }
        public double EstRemainingForJob { get; set; }

        public string ExtruderHotEndName { get; set; }
        public float ExtruderTempOffset { get; set; }

        /// <summary>
        /// Decides whether this entry counts as model or support material.
        /// </summary>
        public MaterialTypes MaterialType { get; set; }
    }

    /* A container to represent a multi-material print job
     */
    public class MultiExtruderJobItem
    {
        public MultiExtruderJobItem()
        {            
        }
        /// <summary>
        /// sliceHeights must not be null, since it is split here; Owner, PackList, QueueIndex and
        /// the other settable fields stay at their defaults until set afterwards.
        /// </summary>
        public MultiExtruderJobItem(string name, string jobId,
                                    DateTime printerSystemTime, DateTime submitDateTime,
                                    int estBuildTimeSeconds, string sliceHeights,
                                    ObservableCollection<MaterialExtruderInfo> materialExtruderInfoList,
                                    PrinterTypes type, bool confidential)
        {
            Name = name;
            JobId = jobId;
            PrinterSystemTime = printerSystemTime;
            SubmitDateTime = submitDateTime;
            EstBuildTimeSeconds = estBuildTimeSeconds;
            // Empty entries are dropped: "0.010,,0.013" gives ["0.010", "0.013"].
            SliceHeights = sliceHeights.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            MaterialExtruderInfoList = materialExtruderInfoList;
            Type = type;
            Confidential = confidential;
        }

        public string Name { get; set; }
        public string JobId { get; set; }
        public string Owner { get; set; }
        public bool Confidential { get; set; }
        public ObservableCollection<MaterialExtruderInfo> MaterialExtruderInfoList { get; set; }
        public PrinterTypes Type { get; set; }
        public string PackList { get; set; }
        public string Comment { get; set; }
        public DateTime PrinterSystemTime { get; set; }
        public DateTime SubmitDateTime { get; set; }
        /// <summary>
        /// Null when the job is not in a queue; the queue extractor sets it to the 1-based
        /// position.
        /// </summary>
        public short? QueueIndex { get; set; }
        public int EstBuildTimeSeconds { get; set; }
        public int? TotalLayers { get; set; }
        public string[] SliceHeights { get; set; }
        public string WrittenBy { get; set; }

        // All in internal units
        public double MinX { get; set; }
        public double MinY { get; set; }
        public double MinZ { get; set; }
        public double MaxX { get; set; }
        public double MaxY { get; set; }
        public double MaxZ { get; set; }


        // For building jobs only
        public DateTime? StartDateTime { get; set; }
        public DateTime? CompletionDateTime { get; set; }
        public string CompletionStatus { get; set; }
        public int? ElapsedBuildTimeSeconds { get; set; }

        /// <summary>
        /// Picked in order: with no elapsed time the full estimate is returned; a completed job or
        /// one past its estimate gives 0; otherwise estimate minus elapsed, so 3600 estimated and
        /// 900 elapsed gives 2700.
        /// </summary>
        public int TimeRemainingSeconds
        {
            get
            {
                if (!ElapsedBuildTimeSeconds.HasValue) return EstBuildTimeSeconds;
                if (CompletionDateTime.HasValue) return 0;
                if (ElapsedBuildTimeSeconds.Value > EstBuildTimeSeconds) return 0;
                return (EstBuildTimeSeconds - ElapsedBuildTimeSeconds.Value);
            }
        }

        public DateTime? EstCompletionDateTime
        {
            get
            {
                // A finished job has no estimated completion.
                if (CompletionDateTime != null) return null;
                // With 2700 seconds remaining, the printer's time plus 45 minutes.
                return PrinterSystemTime.AddSeconds(TimeRemainingSeconds);
            }
        }

        public int? CurrentLayer { get; set; }

        /// <summary>
        /// Percentage from 0 to 100 based on time; with 900 of 3600 seconds elapsed it returns 25.
        /// </summary>
        public double PctCompleteTime
        {
            get
            {
                if (!ElapsedBuildTimeSeconds.HasValue) return 0;
                // Also covers an estimate of 0, which would otherwise divide by zero.
                if (ElapsedBuildTimeSeconds.Value >= EstBuildTimeSeconds) return 100;
                // A completed job reports 100 even if elapsed time is below the estimate.
                if (TimeRemainingSeconds == 0) return 100;
                return (((double)ElapsedBuildTimeSeconds.Value) / ((double)EstBuildTimeSeconds) * 100);
            }
        }

        /// <summary>
        /// Percentage from 0 to 100 based on layers; layer 50 of 200 gives 25.
        /// </summary>
        public double PctCompleteLayer
        {
            get
            {
                if (!CurrentLayer.HasValue) return 0;
                if (!TotalLayers.HasValue) return 0;
                // A total of 0 returns 0 and avoids dividing by zero.
                if (TotalLayers.Value == 0) return 0;
                // A current layer at or beyond the total is capped at 100.
                if (CurrentLayer.Value >= TotalLayers.GetValueOrDefault()) return 100;
                return (((double)CurrentLayer.Value) / ((double)TotalLayers.Value) * 100);
            }
        }

        //Show if an OOM warning is present for this job/material
        public bool Material1OOMWarning { get; set; }
        public bool Material2OOMWarning { get; set; }
        public bool Material3OOMWarning { get; set; }
        public bool Material4OOMWarning { get; set; }

        //Show if a material change is needed
        public bool ChangeMaterial1Warning { get; set; }
        public string[] ChangeMaterial1WarningArgs { get; set; }
        public bool ChangeMaterial2Warning { get; set; }
        public string[] ChangeMaterial2WarningArgs { get; set; }
        public bool ChangeMaterial3Warning { get; set; }
        public string[] ChangeMaterial3WarningArgs { get; set; }
        public bool ChangeMaterial4Warning { get; set; }
        public string[] ChangeMaterial4WarningArgs { get; set; }

        //Show if tip changes are needed
        public bool ChangeNozzle1Warning { get; set; }
        public string[] ChangeNozzle1WarningArgs { get; set; }
        public bool ChangeNozzle2Warning { get; set; }
        public string[] ChangeNozzle2WarningArgs { get; set; }
        public bool ChangeNozzle3Warning { get; set; }
        public string[] ChangeNozzle3WarningArgs { get; set; }
        public bool ChangeNozzle4Warning { get; set; }
        public string[] ChangeNozzle4WarningArgs { get; set; }

        /// <summary>
        /// Set only when the queued job's description carries an oven offset; otherwise 0.
        /// </summary>
        public float OvenTempOffset { get; set; }
        public float ExtruderTempOffset1 { get; set; }
        public float ExtruderTempOffset2 { get; set; }
        public float ExtruderTempOffset3 { get; set; }
        public float ExtruderTempOffset4 { get; set; }
        public MultiExtruderJobItem DeepCopy()
        {
            // MemberwiseClone copies fields one level deep: value fields are independent, but the
            // copy and the original share the same MaterialExtruderInfoList collection and string
            // arrays.
            return (MultiExtruderJobItem)this.MemberwiseClone();
        }
    }
}
