/*
 * Turns an internal job descriptor into a serializable queue entry for clients, including how
 * actual and estimated material use splits across cartridge channels. The richest constructor
 * chains through the seven-argument one into the basic one, so the lists exist before
 * ConstructMaterialsData fills them. That method works in three passes: current use from the
 * consumption dictionary, estimated model use from the display-name list, and estimated support
 * use from the support key list. Each split multiplies a value by per-channel distribution factors
 * from the printer's material indexes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Common.Data.Enums;
using Common.Data.Helpers;
using Common.Data.Helpers.Database.JobMgmt;
using Common.Data.Helpers.Estimation;
using Common.Data.Helpers.JobMgmt;
using Common.LoggerWrapper;

namespace Common.Data.Messages
{
    [DataContract]
    public class JobDescriptorExtern
    {
        /// <summary>
        /// Sets the id and always creates the two estimated-consumption lists and the color list.
        /// The status history list is created only when initializeLists is true and otherwise stays
        /// null. The two TimeSpan assignments just give zero durations.
        /// </summary>
        public JobDescriptorExtern(string trayId, bool initializeLists)
        {
            TrayId = trayId;
            if (initializeLists)
            {
                StatusHistoryList = new List<Tuple<long, eTrayState, string>>();
                EstimatedDuration = new TimeSpan();
                EstimatedTimeRemaining = new TimeSpan();
            }
            EstimatedSupportConsumptions = new List<Tuple<string, float, string>>();
            EstimatedModelConsumptions = new List<Tuple<string, float, string>>();
            UsedMaterialColors = new List<KeyValuePair<string, RGBAColor>>();
        }

        /// <summary>
        /// Passes false for list initialization, so StatusHistoryList is null unless a caller sets
        /// it. The estimated and color lists still start empty.
        /// </summary>
        public JobDescriptorExtern(string trayId, string trayName, int order, string owner, int pmode,
                                   eTrayState status, string printModeName)
            : this(trayId, false)
        {
            TrayName = trayName;
            QueueOrder = order;
            Owner = owner;
            Mode = pmode;
            ModeString = printModeName;
            Status = status;
        }

        /// <summary>
        /// Through the chained constructor, the job id becomes TrayId and the job file name becomes
        /// TrayName. History, estimates and material data are then copied or derived from the same
        /// descriptor.
        /// </summary>
        public JobDescriptorExtern(JobDescriptor basis, bool fetchSnapshots,
                                   Dictionary<string, RGBAColor> availableResinsColorMap,
                                   PrinterMaterialIndexes printerMaterialIndexes,
                                   Dictionary<string, string> resinDisplayNames, bool hasJobFile)
            : this(basis.JobId, basis.JobFileName, basis.Order, basis.SourceClientName, basis.PrintModeTypeId,
                   basis.Status, basis.PrintModeName)
        {
            StatusHistoryList = basis.StatusHistoryList;
            EstimatedDuration = basis.EstDuration;
            // Remaining time is held as seconds, so 90 becomes one minute thirty seconds.
            EstimatedTimeRemaining = TimeSpan.FromSeconds(basis.EstimatedTimeRemaining);

            // Must run after the chained constructors, because it adds to the lists they create.
            ConstructMaterialsData(basis, printerMaterialIndexes, availableResinsColorMap, resinDisplayNames);

            // Any distribution factor at all marks the job as distributed; this is the same test
            // the first pass of ConstructMaterialsData uses.
            IsDistributedPrintMode = printerMaterialIndexes.MaterialCartridgeDistributions.Length > 0;
            // Takes the later of the recorded actual start and the scheduled start, compared as
            // ticks, so the value is never before the scheduled start.
            ActualPrintStartTime = Math.Max(basis.PrintActualStartTime, basis.PrintStartTime.Ticks);
            ActualPrintEndTime = basis.PrintActualEndTime;
            WasteEstimationInGrams = basis.WasteEstimationInGrams;
            IsMissingJobFile = !hasJobFile;
            // Bytes are wrapped only when snapshots are requested; otherwise the field is null
            // even if the descriptor holds bytes.
            TraySnapshotInBytes = fetchSnapshots ? new JobSnapshotStream(basis.TraySnapshotInBytes) : null;
        }

        //This method is responsible for constructing the data for the materials.
        public void ConstructMaterialsData(JobDescriptor basis, PrinterMaterialIndexes printerMaterialIndexes, Dictionary<string, RGBAColor> availableResinsColorMap, Dictionary<string, string> resinDisplayNames)
        {
            // This list is replaced on each call, so current consumptions never pile up across
            // calls. The estimated lists are cleared only in their cartridge branches and are
            // otherwise added to.
            CurrentConsumptions = new List<MaterialConsumption>();

            // With no consumption dictionary, CurrentConsumptions stays empty.
            if (basis.MaterialConsumptions != null)
            {
                // Splits per cartridge only when the printer reports distribution factors and the
                // job has at least one consumption. Otherwise each consumption becomes one entry.
                if (printerMaterialIndexes.MaterialCartridgeDistributions.Length > 0 && basis.MaterialConsumptions.Count > 0)
                {
                    // Iterates in the dictionary's own key order, so slots are handed out in that
                    // order, not in the order of MaterialDisplayNames.
                    List<string> materialDisplayNamesArray = new List<string>(basis.MaterialConsumptions.Keys);
                    Logger.Instance.Info("materialDisplayNamesArray: " + string.Join(", ", materialDisplayNamesArray));

                    var materialIndex = 0;
                    var supportMaterialIndex = 0;
                    // Channels per material: if key count times channel count equals the number of
                    // cartridge names, the channel count is used; otherwise the names are shared
                    // by integer division. For example, 2 keys and 3 channels with 6 names gives
                    // 3, and with 4 names gives 4 / 2 = 2.
                    var materialOccupiedChannels = basis.MaterialKeyNames.Count * printerMaterialIndexes.NumberOfMaterialChannels == printerMaterialIndexes.MaterialCartridgeDisplayNames.Length
                        ? printerMaterialIndexes.NumberOfMaterialChannels
                        : printerMaterialIndexes.MaterialCartridgeDisplayNames.Length / basis.MaterialKeyNames.Count;
                    // Same rule for support, except that no support keys means zero channels, so
                    // matching support consumptions then add no entries.
                    var supportOccupiedChannel = basis.SupportMaterialKeyNames == null || basis.SupportMaterialKeyNames.Count == 0
                       ? 0
                       : basis.SupportMaterialKeyNames.Count * printerMaterialIndexes.NumberOfSupportChannels == printerMaterialIndexes.SupportCartridgeDisplayNames.Length
                       ? printerMaterialIndexes.NumberOfSupportChannels
                       : printerMaterialIndexes.SupportCartridgeDisplayNames.Length / basis.SupportMaterialKeyNames.Count;
                    foreach (var materialDisplayName in materialDisplayNamesArray)
                    {
                        // Model materials are matched by display name; a key in both lists is
                        // treated as model.
                        if (basis.MaterialDisplayNames.Contains(materialDisplayName))
                        {
                            for (int i = 0; i < materialOccupiedChannels; i++)
                            {
                                // Each channel gets the consumption times that channel's factor,
                                // named with its cartridge label as prefix. For example, 10 with
                                // factors 0.6 and 0.4 gives entries of 6 and 4.
                                CurrentConsumptions.Add(new MaterialConsumption()
                                {
                                    MaterialName = materialDisplayName,
                                    MaterialDisplayName = printerMaterialIndexes.MaterialCartridgeDisplayNames[materialIndex + i] + materialDisplayName,
                                    Quantity = basis.MaterialConsumptions[materialDisplayName] * printerMaterialIndexes.MaterialCartridgeDistributions[materialIndex + i]
                                });
                            }
                            // Advancing by the channel count puts the next model material's slots
                            // right after this one's.
                            materialIndex += materialOccupiedChannels;
                        }
                        else if (basis.SupportMaterialDisplayNames.Contains(materialDisplayName))
                        {
                            for (int i = 0; i < supportOccupiedChannel; i++)
                            {
                                CurrentConsumptions.Add(new MaterialConsumption()
                                {
                                    MaterialName = materialDisplayName,
                                    MaterialDisplayName = printerMaterialIndexes.SupportCartridgeDisplayNames[supportMaterialIndex + i] + materialDisplayName,
                                    Quantity = basis.MaterialConsumptions[materialDisplayName] * printerMaterialIndexes.SupportCartridgeDistributions[supportMaterialIndex + i]
                                });
                            }
                            supportMaterialIndex += supportOccupiedChannel;
                        }
                        else
                        {
                            // A key in neither display-name list is kept whole under its own name.
                            CurrentConsumptions.Add(new MaterialConsumption()
                            {
                                MaterialName = materialDisplayName,
                                MaterialDisplayName = materialDisplayName,
                                Quantity = basis.MaterialConsumptions[materialDisplayName]
                            });
                        }
                    }
                }
                else
                {
                    foreach (var name in basis.MaterialConsumptions.Keys)
                    {
                        // Falls back to the raw key when no display name is mapped for it.
                        string displayName = resinDisplayNames.ContainsKey(name) ? resinDisplayNames[name] : name;
                        CurrentConsumptions.Add(new MaterialConsumption() { MaterialName = name, MaterialDisplayName = displayName, Quantity = basis.MaterialConsumptions[name] });
                    }
                }
            }

            // Estimated model use is rebuilt only when the descriptor has display names.
            if (basis.MaterialDisplayNames != null)
            {
                Logger.Instance.Info("MaterialDisplayNames: " + string.Join(", ", basis.MaterialDisplayNames));

                // The consumption keys' order gives each name its slot base. With no dictionary
                // this list is empty, and every name falls back to its position i.
                List<string> materialDisplayNamesArray = basis.MaterialConsumptions != null ? new List<string>(basis.MaterialConsumptions.Keys) : new List<string>();
                // Estimates are read at the same index as MaterialDisplayNames, so the two lists
                // must line up.
                List<float> estimatedMaterialsConsumption = basis.EstimatedMaterialsConsumption;

                // This pass splits whenever cartridge names exist, a different test from the first
                // pass, which checks distribution factors.
                if (printerMaterialIndexes.MaterialCartridgeDisplayNames.Length > 0)
                {
                    var materialOccupiedChannels = basis.MaterialKeyNames.Count * printerMaterialIndexes.NumberOfMaterialChannels == printerMaterialIndexes.MaterialCartridgeDisplayNames.Length
                        ? printerMaterialIndexes.NumberOfMaterialChannels
                        : printerMaterialIndexes.MaterialCartridgeDisplayNames.Length / basis.MaterialKeyNames.Count;

                    EstimatedModelConsumptions.Clear();
                    for (int i = 0; i < basis.MaterialDisplayNames.Count; i++)
                    {
                        string dname = basis.MaterialDisplayNames[i];
                        // The slot base is the key's position times materialOccupiedChannels, so it
                        // matches the slots handed out per material even when the cartridge names
                        // are shared unevenly. For example, position 1 with 2 occupied channels
                        // starts at slot 2.
                        var materialIndex = materialDisplayNamesArray.Contains(dname) ? materialDisplayNamesArray.IndexOf(dname) * materialOccupiedChannels : i;
                        for (int j = 0; j < materialOccupiedChannels; j++)
                        {
                            // Each tuple holds the display name, the estimate times the slot's
                            // factor, and the name with the cartridge prefix.
                            EstimatedModelConsumptions.Add(new Tuple<string, float, string>(dname,
                                estimatedMaterialsConsumption[i] * printerMaterialIndexes.MaterialCartridgeDistributions[materialIndex + j],
                                printerMaterialIndexes.MaterialCartridgeDisplayNames[materialIndex + j] + dname));
                        }
                    }
                }
                else
                {
                    // Without cartridge names there is one unsplit tuple per material.
                    // MaterialKeyNames is read at the same index, and the key comes first here,
                    // whereas the split branch puts the display name first.
                    for (int i = 0; i < basis.MaterialDisplayNames.Count; i++)
                    {
                        string key = basis.MaterialKeyNames[i];
                        string name = basis.MaterialDisplayNames[i];
                        EstimatedModelConsumptions.Add(
                            new Tuple<string, float, string>(key, estimatedMaterialsConsumption[i], name));
                    }
                }
            }

            // Color Map of printer's resins
            if (availableResinsColorMap != null)
                foreach (KeyValuePair<string, RGBAColor> kvp in availableResinsColorMap)
                    UsedMaterialColors.Add(kvp);

            var estimatedSupportConsumption = basis.EstimatedSupportConsumption;
            if (basis.SupportMaterialKeyNames != null)
            {
                if (printerMaterialIndexes.SupportCartridgeDisplayNames.Length > 0)
                {
                    EstimatedSupportConsumptions.Clear();
                    // Same channel rule as the first pass, including zero channels for an empty
                    // key list.
                    var supportOccupiedChannel = basis.SupportMaterialKeyNames.Count == 0
                           ? 0
                           : basis.SupportMaterialKeyNames.Count * printerMaterialIndexes.NumberOfSupportChannels == printerMaterialIndexes.SupportCartridgeDisplayNames.Length
                           ? printerMaterialIndexes.NumberOfSupportChannels
                           : printerMaterialIndexes.SupportCartridgeDisplayNames.Length / basis.SupportMaterialKeyNames.Count;
                    // Here slots follow the support key list's own order through a running
                    // counter. For example, the second key with 2 channels starts at slot 2.
                    var supportMaterialIndex = 0;
                    for (int i = 0; i < basis.SupportMaterialKeyNames.Count; i++)
                    {
                        string key = basis.SupportMaterialKeyNames[i];
                        string name = basis.SupportMaterialDisplayNames[i];
                        for (int j = 0; j < supportOccupiedChannel; j++)
                        {
                            // Each tuple holds the key, the estimate times the slot's factor, and
                            // the display name with the cartridge prefix.
                            EstimatedSupportConsumptions.Add(new Tuple<string, float, string>(key,
                                  estimatedSupportConsumption[i] * printerMaterialIndexes.SupportCartridgeDistributions[supportMaterialIndex + j],
                                  printerMaterialIndexes.SupportCartridgeDisplayNames[supportMaterialIndex + j] + name));
                        }
                        supportMaterialIndex += supportOccupiedChannel;
                    }
                }
                else
                {
                    // One unsplit tuple per support key, with display names and estimates read at
                    // the same position.
                    for (int i = 0; i < basis.SupportMaterialKeyNames.Count; i++)
                    {
                        string key = basis.SupportMaterialKeyNames[i];
                        string name = basis.SupportMaterialDisplayNames[i];
                        EstimatedSupportConsumptions.Add(new Tuple<string, float, string>(key, estimatedSupportConsumption[i], name));
                    }
                }
            }
        }

        /// <summary>
        /// Assigned only by the constructors; when built from a JobDescriptor it carries the job
        /// id.
        /// </summary>
        [DataMember]
        public string TrayId { get; private set; }

        [DataMember]
        public string TrayName { get; set; }

        [DataMember]
        public int QueueOrder { get; set; }

        [DataMember]
        public string Owner { get; set; }

        [DataMember]
        public int Mode { get; set; }

        [DataMember]
        public string ModeString { get; set; }

        [DataMember(IsRequired = false)]
        public bool IsDistributedPrintMode { get; set; }

        [DataMember]
        public eTrayState Status { get; set; }

        /// <summary>
        /// Null after the seven-argument constructor unless set afterwards.
        /// </summary>
        [DataMember]
        public ICollection<Tuple<long, eTrayState, string>> StatusHistoryList { get; set; }

        [DataMember]
        public TimeSpan EstimatedDuration { get; set; }

        [DataMember]
        public TimeSpan EstimatedTimeRemaining { get; set; }
        [DataMember]
        public float WasteEstimationInGrams { get; set; }

        /// <summary>
        /// Each tuple holds a name, an amount and a label; which name comes first depends on the
        /// branch that filled it.
        /// </summary>
        [DataMember]
        public ICollection<Tuple<string, float, string>> EstimatedModelConsumptions { get; set; }

        [DataMember]
        public ICollection<Tuple<string, float, string>> EstimatedSupportConsumptions { get; set; }

        [DataMember]
        public List<MaterialConsumption> CurrentConsumptions { get; set; }

        [DataMember]
        public ICollection<KeyValuePair<string, RGBAColor>> UsedMaterialColors { get; set; }

        [DataMember]
        public long ActualPrintStartTime { get; set; }

        [DataMember]
        public long ActualPrintEndTime { get; set; }

        [DataMember]
        public JobSnapshotStream TraySnapshotInBytes { get; set; }

        [DataMember]
        public string ErrorCodeKey { get; set; }

        [DataMember]
        public JobStatusExtern JobStatus { get; set; }

        /// <summary>
        /// A value indicating whether the job file is missing
        /// </summary>
        [DataMember]
        public bool IsMissingJobFile { get; set; }
    }
}
