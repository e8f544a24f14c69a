namespace FDMStatusTypes
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    using PrinterService.Protobuf;

    /// <summary>
    ///   The PrinterStatusItem class contains all the details regarding a given printer. This status is updated
    ///   every second by the TCPClient class, which uses the PrinterStatusRequest to talk to the FDM printers. This
    ///   status is not updated when using the Offline printer profiles.
    /// </summary>
    public class PrinterStatusItem
    {
        /// <summary>
        /// The parameterless constructor leaves Cassettes and Queue null. Members that enumerate or
        /// clear them will throw until those collections are set.
        /// </summary>
        public PrinterStatusItem()
        {
        }

        /// <summary>
        /// Constructor used to copy data for quick use later.
        /// </summary>
        /// <param name="printerType">the printers type</param>
        /// <param name="name">the printer name</param>
        /// <param name="location">the printer location</param>
        /// <param name="ipAddress">the printers ip address</param>
        public PrinterStatusItem(PrinterTypes printerType, string name, string location, string ipAddress)
        {
            this.Printer = new PrinterItem(printerType, name, location, ipAddress);
            // Going through the lookup turns an empty status into NA, so a new item shows "..."
            // until the first real status arrives.
            this.Status = string.Empty.ToPrinterState($"from {nameof(PrinterStatusItem)} constructor (empty status) with Printer=[{name}]");
            this.TimeRemaining = TimeSpan.Zero;
            this.JobName = string.Empty;
            this.StatusExplanation = string.Empty;
            this.ExplanationType = string.Empty;
            this.Cassettes = new ObservableCollection<CassetteItem>();
            this.Queue = new ObservableCollection<JobItem>();
            // -1 means no restart count has been reported yet, as distinct from a real count of 0.
            this.ModCount = -1;
        }

        /// <summary>
        /// This is the date that the shared status string was updated. This can be used to compare previous versions of the data.
        /// </summary>
        public DateTime StatusDateTime { get; set; }

        /// <summary>
        /// Gets or sets the job name if building.
        /// </summary>
        public string JobName { get; set; }

        /// <summary>
        /// Gets or sets the ModCount, number of times the modeler restarted during this print
        /// </summary>
        public int ModCount { get; set; }

        /// <summary>
        /// Gets or sets the uncappedModelMaterialCapacity.
        /// </summary>
        public double ModelMaterialCapacity { get; set; }

        /// <summary>
        /// Gets or sets the modelMaterialRemaining.
        /// </summary>
        public double ModelMaterialRemaining { get; set; }

        /// <summary>
        /// Gets or sets the modelMaterialRemainingPart.
        /// FS00-9.5.4
        /// </summary>
        public double ModelMaterialRemainingPart { get; set; }

        /// <summary>
        /// Gets or sets the modelMaterialType.
        /// </summary>
        public string ModelMaterialType { get; set; }

        /// <summary>
        /// Gets or sets the pctComplete.
        /// </summary>
        public int PctComplete { get; set; }

        /// <summary>
        /// Gets the percent of model material remaining (0-100).
        /// </summary>
        public int PctModelMaterial
        {
            get
            {
                // A zero capacity gives 0% instead of dividing by zero. This covers items that
                // have no capacity set.
                if (this.ModelMaterialCapacity == 0)
                {
                    return 0;
                }
                else if (this.ModelMaterialRemaining >= this.ModelMaterialCapacity)
                {
                    // Remaining can exceed capacity, so it is capped. For example, 120 of 100
                    // shows 100.
                    return 100;
                }
                else if (this.ModelMaterialRemaining < 0)
                {
                    return 0;
                }

                // The cast truncates. For example, 33.9 of 50 is 67.8, which shows as 67.
                return (int)(this.ModelMaterialRemaining / this.ModelMaterialCapacity * 100);
            }
        }

        /// <summary>
        /// Gets the percent of support material remaining (0-100).
        /// </summary>
        public int PctSupportMaterial
        {
            get
            {
                // Same clamping as PctModelMaterial: zero capacity or negative remaining gives 0,
                // and more than capacity gives 100.
                if (this.SupportMaterialCapacity == 0)
                {
                    return 0;
                }
                else if (this.SupportMaterialRemaining >= this.SupportMaterialCapacity)
                {
                    return 100;
                }
                else if (this.SupportMaterialRemaining < 0)
                {
                    return 0;
                }

                return (int)(this.SupportMaterialRemaining / this.SupportMaterialCapacity * 100);
            }
        }

        /// <summary>
        /// Gets or sets the printer.
        /// </summary>
        public PrinterItem Printer { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public PrinterStates Status { get; set; }

        /// <summary>
        /// Gets or sets the status explanation if disconnected.
        /// </summary>
        public string StatusExplanation { get; set; }

        public string ExplanationType { get; set; }

        /// <summary>
        /// Gets the local string that should be used in the UI elements
        /// </summary>
        public string StatusString
        {
            get
            {
                // States missing from the lookup show as "??State??" rather than a blank label.
                return this.Status.ToLocalizedString();
            }
        }

        /// <summary>
        /// Gets or sets the supportMaterialCapacity.
        /// </summary>
        public double SupportMaterialCapacity { get; set; }

        /// <summary>
        /// Gets or sets the supportMaterialRemaining.
        /// </summary>
        public double SupportMaterialRemaining { get; set; }

        /// <summary>
        /// Gets or sets the supportMaterialType.
        /// </summary>
        public string SupportMaterialType { get; set; }

        /// <summary>
        /// Gets or sets the supportMaterialRemainingPart.
        /// FS00-9.5.4
        /// </summary>
        public double SupportMaterialRemainingPart { get; set; }

        /// <summary>
        /// Gets or sets the timeRemaining.
        /// </summary>
        public TimeSpan TimeRemaining { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether MaterialSystemUnits optional.
        /// </summary>
        public UnitSystems UnitSystem { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether willRunOut if build.
        /// </summary>
        public bool WillRunOut { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the Modeler controller version.
        /// </summary>
        public string CurrentControllerVersion { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the Modeler controller CMB version.
        /// </summary>
        public string ControllerCmbVersion { get; set; }

        /// <summary>
        /// Gets or sets the material cassette bay configuration
        /// </summary>
        public MaterialBayConfiguration MaterialBayConfig { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the printer system time.
        /// </summary>
        public DateTime? PrinterSystemTime { get; set; }

        /// <summary>
        /// Gets or sets the modelTipOdometer value.
        /// </summary>
        public double? ModelTipOdometer { get; set; }

        /// <summary>
        /// Gets or sets the supportTipOdometer value.
        /// </summary>
        public double? SupportTipOdometer { get; set; }

        /// <summary>
        /// Gets or sets the buildTimeOdometer value.
        /// </summary>
        public double? BuildTimeOdometer { get; set; }

        /// <summary>
        /// Gets or sets the tipOdometer value.
        /// </summary>
        public double? TipOdometer { get; set; }

        /// <summary>
        /// Gets or sets the modelTip value.
        /// </summary>
        public string ModelTip { get; set; }

        /// <summary>
        /// Gets or sets the supportTip value.
        /// </summary>
        public string SupportTip { get; set; }

        /// <summary>
        /// Gets or sets the envelopeTemp value.
        /// </summary>
        public double? EnvelopeTemp { get; set; }

        /// <summary>
        /// Gets or sets the envelopeSetpoint value.
        /// </summary>
        public double? EnvelopeSetpoint { get; set; }

        /// <summary>
        /// Gets or sets the modelHeadTemp value.
        /// </summary>
        public double? ModelHeadTemp { get; set; }

        /// <summary>
        /// Gets or sets the modelHeadSetpoint value.
        /// </summary>
        public double? ModelHeadSetpoint { get; set; }

        /// <summary>
        /// Gets or sets the supportHeadTemp value.
        /// </summary>
        public double? SupportHeadTemp { get; set; }

        /// <summary>
        /// Gets or sets the supportHeadSetpoint value.
        /// </summary>
        public double? SupportHeadSetpoint { get; set; }

        /// <summary>
        /// Gets or sets the colleciton of cassettes currently in the machine.
        /// </summary>
        public ObservableCollection<CassetteItem> Cassettes { get; set; }

        /// <summary>
        /// Gets or sets the collection of jobs currently in the machine Queue. This collection
        /// can and should be something that is gotten using the ServerQueueJobsRequest call.
        /// </summary>
        public ObservableCollection<JobItem> Queue { get; set; }

        /// <summary>
        /// Gets or sets the currently running job.
        /// </summary>
        public JobItem CurrentJob { get; set; }

        /// <summary>
        /// This is the time the printer went into an error or a pause status.
        /// </summary>
        public DateTime? ErrorOrPauseTime { get; set; }

        /// <summary>
        /// This is the time the printer was set to offline mode. It is not the time the printer
        /// itself went offline, but the time the Desktop PC started keeping track of it.
        /// </summary>
        public DateTime? OfflineDateTime { get; set; }

        /// <summary>
        /// Gets the currently active model material remaining.
        /// </summary>
        public double ActiveModelMaterialRemaining
        {
            get
            {
                double activeRemaining = 0;
                CassetteStatus status = CassetteStatus.NONE;

                // The result comes from the model cassette with the most active status, as decided
                // by MoreActive. Ties keep the earlier cassette, and cassettes with no remaining
                // value are skipped.
                foreach (CassetteItem cass in this.Cassettes)
                {
                    // FS00-9.6.0
                    if (cass.MaterialType == MaterialTypes.Model && cass.Status.MoreActive(status))
                    {
                        if (cass.RemainingMaterial.HasValue)
                        {
                            // Status advances only when a value is taken, so a more active
                            // cassette with no reading can't hide a lower one that has a value.
                            activeRemaining = cass.RemainingMaterial.Value;
                            status = cass.Status;
                        }
                    }
                }

                // 0 here means no model cassette had a reading as well as an empty cassette.
                // WillModelAutoChangeover treats both the same way.
                return activeRemaining;
            }
        }

        /// <summary>
        /// Gets the currently active support material remaining.
        /// </summary>
        public double ActiveSupportMaterialRemaining
        {
            get
            {
                // FS00-9.6.0
                double activeRemaining = 0;
                CassetteStatus status = CassetteStatus.NONE;

                // This applies the same rule as ActiveModelMaterialRemaining to support cassettes.
                foreach (CassetteItem cass in this.Cassettes)
                {
                    if (cass.MaterialType == MaterialTypes.Support && cass.Status.MoreActive(status))
                    {
                        if (cass.RemainingMaterial.HasValue)
                        {
                            activeRemaining = cass.RemainingMaterial.Value;
                            status = cass.Status;
                        }
                    }
                }

                return activeRemaining;
            }
        }

        /// <summary>
        /// Gets the number of model material cassettes present in the machine.
        /// </summary>
        public int NumCassettesWithModelMaterial
        {
            get
            {
                // Only cassettes with a known, positive amount are counted. Empty or unreported
                // cassettes don't count toward auto changeover.
                return this.Cassettes.Count(cass => cass.MaterialType == MaterialTypes.Model &&
                    cass.RemainingMaterial.HasValue && cass.RemainingMaterial.Value > 0);
            }
        }

        /// <summary>
        /// Gets the number of support material cassettes present in the machine.
        /// </summary>
        public int NumCassettesWithSupportMaterial
        {
            get
            {
                return this.Cassettes.Count(cass => cass.MaterialType == MaterialTypes.Support &&
                    cass.RemainingMaterial.HasValue && cass.RemainingMaterial.Value > 0);
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not all the model material carts are the same material name.
        /// </summary>
        public bool ModelCassettesMaterialMatch
        {
            get
            {
                // Not-loaded cassettes are left out. No qualifying cassettes, or a single one,
                // counts as a match.
                return this.Cassettes
                           .Where(cass => cass.MaterialType == MaterialTypes.Model && 
                                          cass.Status != CassetteStatus.NotLoaded)
                           .Select(cass => cass.Name)
                           .Distinct()
                           .Count() <= 1;
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not all the support material carts are the same material name.
        /// </summary>
        public bool SupportCassettesMaterialMatch
        {
            get
            {
                return this.Cassettes
                           .Where(cass => cass.MaterialType == MaterialTypes.Support && 
                                          cass.Status != CassetteStatus.NotLoaded)
                           .Select(cass => cass.Name)
                           .Distinct()
                           .Count() <= 1;
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not all the model material carts are the same material name and lot.
        /// </summary>
        public bool ModelCassettesMaterialAndLotMatch
        {
            get
            {
                // Name and lot are joined with no separator. For example, name "AB" with lot "C"
                // and name "A" with lot "BC" both give "ABC" and compare as equal.
                return this.Cassettes
                           .Where(cass => cass.MaterialType == MaterialTypes.Model && 
                                          cass.Status != CassetteStatus.NotLoaded)
                           .Select(cass => cass.Name + cass.ManufacLot)
                           .Distinct()
                           .Count() <= 1;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether this printer status will allow an auto changeover to occur for model material.
        /// </summary>
        /// <param name="materialRequired">The material required on the build surface.</param>
        /// <returns>True if an auto changeover will occur.</returns>
        public bool WillModelAutoChangeover(double materialRequired)
        {
            // A changeover needs a second cassette that has material, and a job that needs more
            // than the active cassette holds while that cassette is not yet empty. It also needs
            // all loaded model cassettes to share a name; lot is not checked here.
            return this.NumCassettesWithModelMaterial > 1 && 
                materialRequired > 0 &&
                materialRequired > this.ActiveModelMaterialRemaining &&
                this.ActiveModelMaterialRemaining > 0 &&
                this.ModelCassettesMaterialMatch;
        }

        /// <summary>
        /// Gets a value indicating whether this printer status will allow an auto changeover to occur for support material.
        /// </summary>
        /// <param name="materialRequired">The material required on the build surface.</param>
        /// <returns>True if an auto changeover will occur.</returns>
        public bool WillSupportAutoChangeover(double materialRequired)
        {
            // The conditions match WillModelAutoChangeover, applied to the support cassettes.
            return this.NumCassettesWithSupportMaterial > 1 && 
                materialRequired > 0 &&
                materialRequired > this.ActiveSupportMaterialRemaining &&
                this.ActiveSupportMaterialRemaining > 0 &&
                this.SupportCassettesMaterialMatch;
        }
        /// <summary>
        /// Gets a value indicating whether or not all the support material carts are the same material name and lot.
        /// </summary>
        public bool SupportCassettesMaterialAndLotMatch
        {
            get
            {
                return this.Cassettes
                           .Where(cass => cass.MaterialType == MaterialTypes.Support && 
                                          cass.Status != CassetteStatus.NotLoaded)
                           .Select(cass => cass.Name + cass.ManufacLot)
                           .Distinct()
                           .Count() <= 1;
            }
        }

        /// <summary>
        /// Sets all the variables to be disconnected.
        /// </summary>
        /// <param name="setDisconnected">do we set the status to disconnected</param>
        public void ClearAndDefaultDisconnected(bool setDisconnected)
        {
            if (setDisconnected)
            {
                this.Status = PrinterStates.Disconnected;
            }
            this.JobName = string.Empty;
            // Capacity is reset to 100, not 0, so the percentage properties compute 0 of 100
            // instead of hitting the zero-capacity branch.
            this.ModelMaterialCapacity = 100;
            this.SupportMaterialCapacity = 100;
            this.ModelMaterialRemaining = 0;
            this.SupportMaterialRemaining = 0;
            this.ModelMaterialRemainingPart = 0;
            this.SupportMaterialRemainingPart = 0;
            this.ModelMaterialType = string.Empty;
            this.SupportMaterialType = string.Empty;
            this.PctComplete = 0;
            this.StatusExplanation = string.Empty;
            this.ExplanationType = string.Empty;
            this.TimeRemaining = new TimeSpan(0);
            this.WillRunOut = false;
            this.CurrentControllerVersion = string.Empty;
            this.ControllerCmbVersion = string.Empty;
            this.PrinterSystemTime = default(DateTime?);
            this.ModelTipOdometer = default(double?);
            this.SupportTipOdometer = default(double?);
            this.BuildTimeOdometer = default(double?);
            this.TipOdometer = default(double?);
            this.ModelTip = string.Empty;
            this.SupportTip = string.Empty;
            this.EnvelopeTemp = default(double?);
            this.EnvelopeSetpoint = default(double?);
            this.ModelHeadTemp = default(double?);
            this.ModelHeadSetpoint = default(double?);
            this.SupportHeadTemp = default(double?);
            this.SupportHeadSetpoint = default(double?);
            // Clear keeps the same collection instances, so bindings to Cassettes and Queue stay
            // attached. This throws if the collections were never created.
            this.Cassettes.Clear();
            this.Queue.Clear();
            this.CurrentJob = null;
            this.ErrorOrPauseTime = default(DateTime?);
            this.OfflineDateTime = default(DateTime?);
            this.HasCamera = false;
            // Camera display goes back to enabled, while HasCamera stays false until the printer
            // reports one.
            this.CameraEnabled = true;
            this.Confidential = false;
            this.SupportsLockedCmbs = false;
            // SupportsPause, StandByMode, SupportsPowerManagement and the odometer thresholds are
            // not reset here. They keep their last values across a disconnect.
            this.SupportsVariableWidth = false;
        }

        /// <summary>
        /// Gets or sets a value indicating if the camera should be shown for this printer. This may be disabled temporarily by FMS as a confidentiality issue.
        /// </summary>
        public bool CameraEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not the printer supports video streaming from its onboard video camera
        /// </summary>
        public bool HasCamera { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if this printer is considered 'confidential'. In this case the PrinterTypes should be unknown/generic, along with some other printer functions/options/information
        /// </summary>
        public bool Confidential { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if this printer supports locking CMBs
        /// </summary>
        public bool SupportsLockedCmbs { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if this printer supports printing using variable width roads
        /// </summary>
        public bool SupportsVariableWidth { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if this printer supports pausing a build.
        /// </summary>
        public bool SupportsPause { get; set; }

        public StandByMode? StandByMode { get; set; }

        public bool SupportsPowerManagement { get; set; }

        public double? ModelTipOdometerWarningThershold { get; set; }

        public double? SupportTipOdometerWarningThershold { get; set; }

        public double? ModelTipOdometerErrorThershold { get; set; }

        public double? SupportTipOdometerErrorThershold { get; set; }

        public void SetStatus(string status)
        {
            // Null or unmapped text becomes UNKNOWN and is logged with this printer's name.
            // Printer must be set before this is called.
            this.Status = status.ToPrinterState($"from {nameof(PrinterStatusItem)}.{nameof(this.SetStatus)} for Printer=[{this.Printer.Name}]");
        }
        /// <summary>
        /// Waiting for a part and pending start count as idle, along with Idle itself.
        /// </summary>
        public bool IsIdle()
        {
            return ((this.Status == PrinterStates.Idle) ||
                (this.Status == PrinterStates.WaitingForPart) ||
                (this.Status == PrinterStates.PendingStart));
        }

        /// <summary>
        /// Calibrating counts as printing, along with Building.
        /// </summary>
        public bool IsPrinting()
        {
            return ((this.Status == PrinterStates.Building) || (this.Status == PrinterStates.Calibrating));
        }
    }
}
