using System;
using System.Collections.Generic;
using System.Linq;
using Common.Data.Enums;
using Common.Data.Helpers.JobMgmt;

namespace Common.Data.Helpers.Database.JobMgmt
{
    /// <summary>
    /// A job of the job manager's queue as the job database keeps it. Status changes are kept in
    /// StatusHistoryList; every stored change marks the job Dirty until SetFlushed is called.
    /// Times in ticks are DateTime.Now ticks.
    /// </summary>
    public class JobDescriptor : IReadOnlyJobDescriptor
    {
        private int order;
        private bool active;
        private int currentSlice;
        private int totalSlices;

        public JobDescriptor(int jobDbId, eTrayState status, int statusId, string jobId, string fileToken,
                             int trayFlags, int printStartDelaySeconds)
        {
            JobDbId = jobDbId;
            Status = status;
            StatusId = statusId;
            JobId = jobId;
            FileToken = fileToken;
            TrayFlags = trayFlags;
            CreationDate = DateTime.Now;
            active = true;
            StatusHistoryList = new List<Tuple<long, eTrayState, string>>();
            MaterialKeyNames = new List<string>();
            SupportMaterialKeyNames = new List<string>();
            MaterialDisplayNames = new List<string>();
            SupportMaterialDisplayNames = new List<string>();
            EstimatedMaterialsConsumption = new List<float>();
            EstimatedSupportConsumption = new List<float>();
            MaterialConsumptions = new Dictionary<string, float>();
            CartridgeMtlNumbers = new List<MaterialCartridgeMetadata>();
            SetPrintDelayFromNow(printStartDelaySeconds);
        }

        public int JobDbId { get; set; }

        public int StatusId { get; private set; }

        public string JobId { get; private set; }

        public string FileToken { get; private set; }

        public int TrayFlags { get; private set; }

        public bool IsPff
        {
            get { return (TrayFlags & (int)eTrayFlags.PffTray) != 0; }
        }

        public DateTime CreationDate { get; private set; }

        public bool Dirty { get; private set; }

        /// <summary>
        /// Print order in the queue; -1 when the job has left the order.
        /// </summary>
        public int Order
        {
            get { return order; }
            set { SetStored(ref order, value); }
        }

        public bool Active
        {
            get { return active; }
            set { SetStored(ref active, value); }
        }

        public eTrayState Status { get; private set; }

        public List<Tuple<long, eTrayState, string>> StatusHistoryList { get; private set; }

        public DateTime PrintStartTime { get; private set; }

        public long PrintActualStartTime { get; private set; }

        public long PrintActualEndTime { get; private set; }

        public int CurrentSlice
        {
            get { return currentSlice; }
            set { SetStored(ref currentSlice, value); }
        }

        public int TotalSlices
        {
            get { return totalSlices; }
            set { SetStored(ref totalSlices, value); }
        }

        public double TimePerSlice { get; set; }

        /// <summary>
        /// Accumulated time in seconds at the end of each slice.
        /// </summary>
        public List<double> AccSliceTime { get; set; }

        public List<Tuple<string, List<double>>> ConsumptionPerSlice { get; set; }

        public TimeSpan EstDuration { get; set; }

        /// <summary>
        /// Seconds left: the accumulated time of the last slice less that of the slices printed
        /// (CurrentSlice is 0-based, so it counts the slices before it). Without slice times the
        /// estimated duration is shared out over the slices.
        /// </summary>
        public double EstimatedTimeRemaining
        {
            get
            {
                if (AccSliceTime != null && AccSliceTime.Count > 0)
                {
                    var printedTime = CurrentSlice <= 0 ? 0 : AccSliceTime[Math.Min(CurrentSlice, AccSliceTime.Count) - 1];
                    return Math.Max(0, AccSliceTime[AccSliceTime.Count - 1] - printedTime);
                }

                if (TotalSlices > 0)
                {
                    return EstDuration.TotalSeconds * Math.Max(0, TotalSlices - CurrentSlice) / TotalSlices;
                }

                return EstDuration.TotalSeconds;
            }
        }

        public float WasteEstimationInGrams { get; set; }

        public byte[] TraySnapshotInBytes { get; set; }

        public List<string> ModelNames { get; set; }

        public List<int> ModelQuantities { get; set; }

        public List<string> MaterialKeyNames { get; private set; }

        public List<string> SupportMaterialKeyNames { get; private set; }

        public List<string> MaterialDisplayNames { get; private set; }

        public List<string> SupportMaterialDisplayNames { get; private set; }

        /// <summary>
        /// Estimated grams per model material, in the order of MaterialKeyNames.
        /// </summary>
        public List<float> EstimatedMaterialsConsumption { get; private set; }

        /// <summary>
        /// Estimated grams per support material, in the order of SupportMaterialKeyNames.
        /// </summary>
        public List<float> EstimatedSupportConsumption { get; private set; }

        /// <summary>
        /// Grams used so far per material.
        /// </summary>
        public Dictionary<string, float> MaterialConsumptions { get; private set; }

        public Dictionary<string, int> PrevTankQty { get; set; }

        public List<MaterialCartridgeMetadata> CartridgeMtlNumbers { get; set; }

        public int PrintModeTypeId { get; set; }

        public string PrintModeName { get; set; }

        public string SourceClient { get; set; }

        public string SourceClientName { get; set; }

        public string JobFileName { get; set; }

        /// <summary>
        /// Sets the status and adds it, with the error and the time, to StatusHistoryList. The
        /// first printing state sets the actual start time; PrintingFinished, Stopped and Error set
        /// the actual end time.
        /// </summary>
        public void SetStatus(eTrayState status, string error)
        {
            var now = DateTime.Now.Ticks;
            Status = status;
            StatusHistoryList.Add(new Tuple<long, eTrayState, string>(now, status, error));

            if ((status == eTrayState.PrintingInProgress || status == eTrayState.Printing) && PrintActualStartTime == 0)
            {
                PrintActualStartTime = now;
            }
            else if (status == eTrayState.PrintingFinished || status == eTrayState.Stopped || status == eTrayState.Error)
            {
                PrintActualEndTime = now;
            }

            Dirty = true;
        }

        /// <summary>
        /// The job may start printing this many seconds from now.
        /// </summary>
        public void SetPrintDelayFromNow(int printStartDelaySeconds)
        {
            PrintStartTime = DateTime.Now.AddSeconds(printStartDelaySeconds);
            Dirty = true;
        }

        /// <summary>
        /// Takes the material names and estimated grams of the tray's model and support materials.
        /// </summary>
        public void SetJobMaterials(Dictionary<string, float> modelMaterials, Dictionary<string, float> supportMaterials)
        {
            modelMaterials = modelMaterials ?? new Dictionary<string, float>();
            supportMaterials = supportMaterials ?? new Dictionary<string, float>();

            MaterialKeyNames = modelMaterials.Keys.ToList();
            EstimatedMaterialsConsumption = modelMaterials.Values.ToList();
            SupportMaterialKeyNames = supportMaterials.Keys.ToList();
            EstimatedSupportConsumption = supportMaterials.Values.ToList();
            Dirty = true;
        }

        /// <summary>
        /// Called once the job is written to the job database.
        /// </summary>
        public void SetFlushed()
        {
            Dirty = false;
        }

        private void SetStored<T>(ref T storage, T value)
        {
            if (!EqualityComparer<T>.Default.Equals(storage, value))
            {
                storage = value;
                Dirty = true;
            }
        }
    }
}
