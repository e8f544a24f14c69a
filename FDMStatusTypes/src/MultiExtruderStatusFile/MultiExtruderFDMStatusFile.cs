/*
 * Turns one XML status document from a multi-extruder printer into the fields of a
 * MultiExtruderPrinterStatusItem. CreatePrinterStatusItem builds the item, and
 * UpdatePrinterStatusFromStatusSource then refills it on each poll. The update reads the General
 * row first, then job and bay material totals, per-bay details, capacities, extruder tools, oven
 * zones and the bay-to-nozzle mapping. It then hands that mapping to the job, queue and materials
 * extractors and, for a job pending start, derives per-bay nozzle and material warnings. Any
 * uncaught failure marks the item BadStatus unless it is already Offline, so a partial update is
 * still reported as a bad read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Xml;

using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.Utility;
using NLog;

namespace FDMStatusTypes.MultiExtruderStatusFile
{
    public static class MultiExtruderFDMStatusFile
    {
        /// <summary>
        /// One NLog logger shared by every static method here; all parse failures below are
        /// reported through it.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Suffix table for TrimColorCode: eleven codes, each present once with an underscore
        /// separator and once with a hyphen. Order matters only in that the first suffix that
        /// matches is the one removed.
        /// </summary>
        private static readonly String[] colorCodes = new[] {"_AMB", "_BLK", "_BLU", "_CST", "_GRN", "_GRY", "_IVR", "_ORG", "_RED", "_WHT", "_YEL", "-AMB", "-BLK", "-BLU", "-CST", "-GRN", "-GRY", "-IVR", "-ORG", "-RED", "-WHT", "-YEL" };

        /// <summary>
        /// Creates a fresh status item from the given identity and optionally marks it
        /// Disconnected; otherwise Status is whatever the item's constructor sets. The address is
        /// stored as text, so a null ipAddress throws here instead of producing an item.
        /// </summary>
        public static MultiExtruderPrinterStatusItem CreatePrinterStatusItem(PrinterTypes printerType, String name, String location, IPAddress ipAddress, Boolean disconnected = false)
        {
            var psi = new MultiExtruderPrinterStatusItem(printerType, name, location, ipAddress.ToString());
            if (disconnected)
            {
                psi.Status = MultiExtruderPrinterStates.Disconnected;
            }

            return psi;
        }
        /// <summary>
        /// Refreshes psi from an XmlDocument passed as dynamic; the path is used only in log
        /// messages. Fields are reset first, so anything the document does not supply keeps the
        /// reset defaults. Inner try blocks let optional fields fail without stopping the rest. A
        /// missing node or attribute outside those blocks aborts the remaining steps and lands in
        /// the outer catch.
        /// </summary>
        public static void UpdatePrinterStatusFromStatusSource(MultiExtruderPrinterStatusItem psi, dynamic status, String path, Boolean cleanup)
        {
            try
            {
                // The dynamic value is converted at run time, so passing anything other than an
                // XmlDocument throws here and ends in the outer catch as BadStatus.
                XmlDocument xmlDoc = status;
                const bool disconnected = false;
                // Resetting before parsing keeps a failed or partial parse from mixing stale
                // values from the previous poll with new ones.
                psi.ClearAndDefaultDisconnected(disconnected);
                psi.StatusDateTime = DateTime.Now;
                // An empty document leaves psi with only the reset defaults and the new timestamp;
                // no error is raised.
                if (!String.IsNullOrEmpty(xmlDoc.OuterXml))
                {
                    // A missing General row is treated as fatal: the thrown exception is caught
                    // below and turns the item into BadStatus unless it is Offline.
                    if (xmlDoc.SelectSingleNode("Status/General") == null)
                    {
                        Logger.Error("General row is missing");
                        throw new StatusParsing.StatusParsingException("General row is missing");
                    }
                    //condition to parse material data
                    string materialsFileName = "materialsData.json";
                    // The material table is keyed by printer type string, then searched by
                    // material ID. A type missing from the table throws at the lookups below and
                    // aborts the update. A bay material ID missing from its list counts as neither
                    // model nor support in the remaining totals, and as model in the bay list.
                    Dictionary<string, IList<MaterialRepresentation>> data = ParseUtils.FetchMaterialsData(file:materialsFileName);
                    
                    // This string is the key into the materials table for every material lookup
                    // below.
                    String printerTypeString = psi.Printer.Gender.Type.ToPrinterTypeString();
                    // Each of these eight attributes must exist on the General row; a missing one
                    // yields a null attribute, its Value access throws, and the update aborts to
                    // BadStatus.
                    String hasCamera = xmlDoc.SelectSingleNode("Status/General").Attributes["hasCamera"].Value;
                    String numCameras = xmlDoc.SelectSingleNode("Status/General").Attributes["numCameras"].Value;
                    String cameraEnabled = xmlDoc.SelectSingleNode("Status/General").Attributes["cameraEnabled"].Value;
                    String remoteSetStandbyModeAllowed = xmlDoc.SelectSingleNode("Status/General").Attributes["remoteSetStandbyModeAllowed"].Value;
                    String remotePauseAllowed = xmlDoc.SelectSingleNode("Status/General").Attributes["remotePauseAllowed"].Value;
                    String standByModeString = xmlDoc.SelectSingleNode("Status/General").Attributes["standbyMode"].Value;
                    String modelerTypeString = xmlDoc.SelectSingleNode("Status/General").Attributes["modelerType"].Value;
                    String serverTime = xmlDoc.SelectSingleNode("Status/General").Attributes["serverTime"].Value;

                    // Entered when hasCamera has any text, or when it is empty and numCameras
                    // parses above zero. numCameras is parsed again inside, so a non-numeric value
                    // still throws and aborts the update.
                    if (!String.IsNullOrEmpty(hasCamera) || (Int32.Parse(numCameras) > 0))
                    {
                        //if this parameter is true check for num cameras. 
                        bool boolHasCamera;

                        // TryParse leaves false for text that is not a boolean, so "yes" reports
                        // no camera without an error.
                        bool.TryParse(hasCamera, out boolHasCamera);
                        psi.HasCamera = boolHasCamera;
                        psi.NumCameras = Int32.Parse(numCameras);
                    }

                    if (!String.IsNullOrEmpty(cameraEnabled))
                    {
                        Boolean bCameraEnabled;
                        Boolean.TryParse(cameraEnabled, out bCameraEnabled);
                        psi.CameraEnabled = bCameraEnabled;
                    }

                    if (!String.IsNullOrEmpty(remoteSetStandbyModeAllowed))
                    {
                        Boolean supportPowerManagement;
                        Boolean.TryParse(remoteSetStandbyModeAllowed, out supportPowerManagement);
                        psi.SupportsPowerManagement = supportPowerManagement;
                    }

                    if (!String.IsNullOrEmpty(remotePauseAllowed))
                    {
                        Boolean supportPauseOperation;
                        Boolean.TryParse(remotePauseAllowed, out supportPauseOperation);
                        psi.SupportsPause = supportPauseOperation;
                    }

                    // Standby mode is only read when power management was reported as supported
                    // just above; otherwise StandByMode keeps its reset value.
                    if ((psi.SupportsPowerManagement) && (!String.IsNullOrEmpty(standByModeString)))
                    {
                        psi.StandByMode = standByModeString.ToStandByMode();
                    }

                    if (xmlDoc.SelectSingleNode("Status/CurrentJob/PartDescription") != null)
                    {
                        String confidentialString = xmlDoc.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["confidential"].Value;

                        // A value with any digit goes through Int32.Parse, so "0" gives false and
                        // "1" or "2" gives true. Other non-empty text such as "true" goes to
                        // Convert.ToBoolean. Empty text leaves Confidential unchanged, and text
                        // like "a1" throws and aborts the update.
                        if (confidentialString.Any(Char.IsDigit))
                        {
                            psi.Confidential = Convert.ToBoolean(Int32.Parse(xmlDoc.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["confidential"].Value));
                        }
                        else if (confidentialString != "")
                        {
                            psi.Confidential = Convert.ToBoolean(xmlDoc.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["confidential"].Value);
                        }
                    }

                    var modelerStatus = xmlDoc.SelectSingleNode("Status/General").Attributes["modelerStatus"].Value;

                    var udnString = xmlDoc.SelectSingleNode("Status/General").Attributes["udn"].Value;

                  // The serial number is only overwritten when the printer supplies a non-empty
                  // udn, so an earlier value survives a blank one.
                  if (!String.IsNullOrEmpty(udnString))
                    {
                      psi.Printer.SerialNumber = udnString;
                    }

                  // All remaining parsing happens only for a live printer. An empty status or the
                  // literal "disconnected" leaves psi with just the reset defaults, serial number
                  // and General flags set above.
                  if (!String.IsNullOrEmpty(modelerStatus) && modelerStatus != "disconnected")
                  {
                    // A bad status string or a missing QueueInformation node is logged and
                    // skipped. Fields assigned before the failure keep their new values, and those
                    // after it keep their defaults.
                    try
                    {
                      psi.SetStatus(modelerStatus);

                      psi.StatusExplanation = xmlDoc.SelectSingleNode("Status/General").Attributes["modelerExplanation"].Value;

                      psi.ExplanationType = xmlDoc.SelectSingleNode("Status/General").Attributes["explanationType"].Value;


                      psi.JobName = xmlDoc.SelectSingleNode("Status/CurrentJob/QueueInformation").Attributes["jobName"].Value;
                    }
                    catch (Exception e)
                    {
                      Logger.Error(e, "*** PW: Exception: error extracting Printer status  {0}, {1}",
                          psi.Printer.Name,path);
                    }

                    modelerTypeString = String.IsNullOrEmpty(modelerTypeString) ? string.Empty : modelerTypeString.ToLowerInvariant();

                    var strControllerVersion = xmlDoc.SelectSingleNode("Status/General").Attributes["controllerVersion"].Value;
                    // Blank or missing version text becomes null, and surrounding whitespace is
                    // removed before storing.
                    strControllerVersion = String.IsNullOrEmpty(strControllerVersion) ? null : strControllerVersion.Trim();
                    psi.CurrentControllerVersion = String.IsNullOrEmpty(strControllerVersion) ? null : strControllerVersion.Trim();
                    var cmbVersion = xmlDoc.SelectSingleNode("Status/General").Attributes["compatibleCMBVersion"].Value;
                    psi.ControllerCmbVersion = cmbVersion;
                    // Set unconditionally for this printer family, independent of anything in the
                    // document.
                    psi.SupportsLockedCmbs = true;
                        
                    if (!String.IsNullOrEmpty(serverTime))
                    {
                      try
                      {
                        DateTime? serverDateTime = StatusFileUtility.GetDateTimeValue(serverTime);
                        if (serverDateTime.HasValue)
                        {
                          var serverDateTimeValue = serverDateTime.Value;
                          // The ticks are re-tagged as Local without shifting them, so a parsed
                          // 10:00 is stored as 10:00 local time whatever kind the parser returned.
                          var localServerTime = new DateTime(serverDateTimeValue.Ticks, DateTimeKind.Local);
                          psi.PrinterSystemTime = localServerTime;
                        }
                      }
                      catch (Exception e2)
                      {
                        Logger.Error(e2, string.Format("*** PW: Exception in PrinterStatusService.UpdatePrinterStatusFromFile, reading/parsing serverTime field for printer {0}.", psi.Printer.Name));
                      }
                    }


                    // The job's material list and every MaterialBay element anywhere in the
                    // document feed two separate totals. One is material each bay still holds, and
                    // the other is what the current job still needs.
                    XmlNodeList materialsUsed = xmlDoc.SelectNodes("Status/CurrentJob/PartDescription/JobMaterial"); //all materials used for this job
                    XmlNodeList bayMaterial = xmlDoc.SelectNodes("//MaterialBay"); //materials currently loaded in each bay
                    var totalModelBayRemaining = 0.0;
                    var totalSupportBayRemaining = 0.0;
                    var modelRemainingForJob = 0.0;
                    var supportRemainingForJob = 0.0;


                    // Each job material's name is read from its first child element. Its
                    // remainingForJob is added once for every loaded bay with the same name whose
                    // table entry is Support or Model. A job needing 50 of a material loaded in
                    // two bays therefore adds 100 to the total.
                    for (var counterJobMaterial = 0; counterJobMaterial < materialsUsed.Count; counterJobMaterial++)
                    {
                      var materialNameJob = materialsUsed[counterJobMaterial].FirstChild.Attributes["materialName"].Value;

                      foreach (XmlNode bay in bayMaterial) //for each bay...
                      {
                        if ((bay.Attributes["materialName"].Value != "") && (bay.Attributes["materialID"].Value != ""))
                          //if there is a material in that bay?
                        {
                          var bayMaterialName = bay.Attributes["materialName"].Value;
                          var bayMatID = bay.Attributes["materialID"].Value;
                          var materialReaminingForThisJob =
                            materialsUsed[counterJobMaterial].Attributes["remainingForJob"].Value;
                          ; //how much material is required to complete model? from here...
                          // A bay material ID that is not in the table for this printer type
                          // counts as neither support nor model.
                          var materialRep = data[printerTypeString].Where(t => t.Id == bayMatID).ToList().FirstOrDefault();
                          //materialsUsed data from matsData

                          if (bayMaterialName == materialNameJob &&
                              materialRep?.Use == MaterialRepresentation.Useage.Support)
                          {
                            supportRemainingForJob += Double.Parse(materialReaminingForThisJob);
                          }

                          if (bayMaterialName == materialNameJob &&
                              materialRep?.Use == MaterialRepresentation.Useage.Model)
                          {
                            modelRemainingForJob += Double.Parse(materialReaminingForThisJob);
                          }
                        }
                      }
                    }

                    // Sums remainingMatl of every loaded bay by the table's use for its material
                    // ID. A bay with an empty name or ID contributes nothing, and any non-numeric
                    // amount aborts the update.
                    foreach (XmlNode bayMaterialRemaining in
                      bayMaterial) //for each bay, how much material is remaining...
                    {
                      if ((bayMaterialRemaining.Attributes["materialName"].Value != "") &&
                          (bayMaterialRemaining.Attributes["materialID"].Value != ""))
                      {
                        var bayMaterialName = bayMaterialRemaining.Attributes["materialName"].Value;
                        var materialRemainingMaterial = bayMaterialRemaining.Attributes["remainingMatl"].Value;
                        var bayMatID = bayMaterialRemaining.Attributes["materialID"].Value;
                        var materialRep = data[printerTypeString].Where(t => t.Id == bayMatID).ToList().FirstOrDefault();
                        if (materialRep?.Use == MaterialRepresentation.Useage.Support)
                        {
                          totalSupportBayRemaining += Double.Parse(materialRemainingMaterial);
                        }

                        if (materialRep?.Use == MaterialRepresentation.Useage.Model)
                        {
                          totalModelBayRemaining += Double.Parse(materialRemainingMaterial);
                        }
                      }
                    }

                    psi.ModelMaterialRemaining = totalModelBayRemaining;
                    psi.SupportMaterialRemaining = totalSupportBayRemaining;
                    // A paused printer with either total at zero is reported as out of material;
                    // for example model 120 with support 0 becomes OutOfMaterial.
                    if (psi.Status == MultiExtruderPrinterStates.Pause)
                    {
                      if (psi.ModelMaterialRemaining == 0 || psi.SupportMaterialRemaining == 0)
                      {
                        psi.Status = MultiExtruderPrinterStates.OutOfMaterial;
                      }
                    }

                    psi.ModelMaterialRemainingPart = modelRemainingForJob;
                    psi.SupportMaterialRemainingPart = supportRemainingForJob;
                    ;
                    // WillRunOut is only ever set to true here, when the job still needs more of
                    // either kind than all bays of that kind hold; for example a job needing 80
                    // model against 60 in the bays.
                    if (psi.ModelMaterialRemainingPart > psi.ModelMaterialRemaining ||
                        psi.SupportMaterialRemainingPart > psi.SupportMaterialRemaining)
                    {
                      psi.WillRunOut = true;
                    }

                    // Progress must be an integer string; a missing node or unparsable value
                    // aborts the rest of the update.
                    psi.PctComplete = Convert.ToInt32(xmlDoc.SelectSingleNode("Status/CurrentJob/JobInformation")
                      .Attributes["jobProgress"].Value);


                    var timeRemaining =
                      xmlDoc.SelectSingleNode("Status/CurrentJob/JobInformation").Attributes["timeRemaining"]
                        .Value;


                    // Expects "hours:minutes" text: "3:45" becomes 3 h 45 min, and any parts after
                    // the second colon are ignored. Text without a colon leaves TimeRemaining at
                    // its default, and non-numeric parts are only logged.
                    if (!String.IsNullOrEmpty(timeRemaining) && timeRemaining.Contains(':'))
                    {
                      try
                      {
                        var progress = timeRemaining.Split(':');
                        var hours = int.Parse(progress[0], CultureInfo.InvariantCulture);
                        var minutes = int.Parse(progress[1], CultureInfo.InvariantCulture);
                        psi.TimeRemaining = new TimeSpan(hours, minutes, 0);
                      }
                      catch (Exception e)
                      {
                        Logger.Error(e,
                          string.Format(
                            "*** PW: Exception in UpdatePrinterStatusFromFile, parsing timeRemaining for printer {0}, timeRemaining {1}",
                            psi.Printer.Name, timeRemaining));
                      }
                    }

                    // Per-type capacity sums, the initial amount of the last loaded bay of each
                    // type, and counters of bays with no initial material. These feed the capacity
                    // padding after the bay loop.
                    double modelBayCapacity = 0;
                    double supportBayCapacity = 0;
                    double modelBayRemaining = 0;
                    double supportBayRemaining = 0;
                    int loadedModelMaterials = 0;
                    int loadedSupportMaterials = 0;
                    // Per-bay details are only built when at least two MaterialBay elements are
                    // present; with fewer, MaterialBays stays as reset and the mapping below is
                    // empty.
                    int bayCount = bayMaterial == null ? 0 : bayMaterial.Count;
                    var modelTypes = new Boolean[2];
                    int modeltypecount = 0;
                    var supportTypes = new Boolean[2];
                    int supporttypecount = 0;
                    
                    if (bayCount >= 2)
                    {
                      for (var counter = 0; counter < bayCount; counter++)
                      {
                        // Each bay is parsed in its own try, so a bad attribute drops just that
                        // bay from MaterialBays and the loop continues with the next index.
                        try
                        {

                          XmlNode bay = bayMaterial[counter];
                          
                          // The bay number comes from bayLocation. It is later used both as a
                          // 1-based position in MaterialBays and as the rack number matched
                          // against extruders.
                          var bayLoaded = new MaterialBayItem
                            (Convert.ToInt32(bayMaterial[counter].Attributes["bayLocation"].Value), bayMaterial[counter].Attributes["status"].Value.Parse());
                          if ((bay.Attributes["materialName"].Value != "") &&
                              (bay.Attributes["materialID"].Value != ""))
                          {
                            var materialRemaining =
                              Double.Parse(bayMaterial[counter].Attributes["initialMatl"].Value);
                            bayLoaded.Name = bayMaterial[counter].Attributes["materialName"].Value;
                            var colorLabel = bayMaterial[counter].Attributes["colorLabel"].Value;
                            var matId = bayMaterial[counter].Attributes["materialID"].Value;
                            var materialRep =
                              data[printerTypeString].Where(t => t.Id == matId).FirstOrDefault();
                            String friendlyName = materialRep?.DisplayName;
                            String colorName = materialRep?.Color;

                            // Only bays with a positive initial amount add to capacity. A material
                            // counts as support only when the table has exactly one entry for its
                            // ID and that entry is Support; every other case, including an unknown
                            // ID, is counted as model.
                            if ((materialRemaining > 0) )
                            {
                              if (data[printerTypeString].Where(t => t.Id == matId).ToList().Count == 1 && data[printerTypeString]
                                    .Where(t => t.Id == matId).First().Use ==
                                MaterialRepresentation.Useage.Support)
                              {
                                supportBayCapacity += materialRemaining;

                                // Overwritten by each support bay, so after the loop it holds the
                                // initial amount of the last one, not a sum.
                                supportBayRemaining = materialRemaining;

                                bayLoaded.MaterialType = MaterialTypes.Support;
                                bayLoaded.DisplayName = friendlyName;
                              }
                              else
                              {
                                modelBayCapacity += materialRemaining;
                                modelBayRemaining = materialRemaining;
                                bayLoaded.DisplayName = friendlyName + " " + colorName;
                              }
                            }
                            else
                            {
                              if ((data[printerTypeString].Where(t => t.Id == matId).ToList().Count != 1 && data[printerTypeString]
                                     .Where(t => t.Id == matId).FirstOrDefault()?.Use ==
                                  MaterialRepresentation.Useage.Model))
                              {
                                loadedSupportMaterials++;
                                bayLoaded.MaterialType = MaterialTypes.Model;

                                bayLoaded.DisplayName = friendlyName + " " + colorName;
                              }
                              else
                              {
                                loadedModelMaterials++;
                              }
                              bayLoaded.DisplayName = friendlyName;
                            }

                            bayLoaded.MaterialId = bayMaterial[counter].Attributes["materialID"].Value;
                            bayLoaded.Name = bayMaterial[counter].Attributes["materialName"].Value;
                            bayLoaded.InitialMaterial = Convert.ToDouble(bayMaterial[counter].Attributes["initialMatl"].Value);
                            bayLoaded.RemainingMaterial = Convert.ToDouble(bayMaterial[counter].Attributes["remainingMatl"].Value);
                            bayLoaded.ColorCode = bayMaterial[counter].Attributes["colorCode"].Value;

                            // Same local re-tagging as serverTime; an unparsable date leaves
                            // ManufacDate unset instead of failing the bay.
                            DateTime? manufacDateTime = StatusFileUtility.GetDateTimeValue(bayMaterial[counter].Attributes["mfgDate"].Value);
                            if(manufacDateTime.HasValue)
                            {
                              DateTime manufacDateTimeValue = manufacDateTime.Value;
                              DateTime localManufacDate = new DateTime(manufacDateTimeValue.Ticks, DateTimeKind.Local);
                              bayLoaded.ManufacDate = localManufacDate;
                            }
                            bayLoaded.ManufacLot = bayMaterial[counter].Attributes["mfgLot"].Value;
                            bayLoaded.SerialNumber = bayMaterial[counter].Attributes["serialNumber"].Value;

                            bayLoaded.ValidateStatus();

                            /* Marking 2 bays as active because we are not getting correct information 
                             * in the status file 
                             */
                            if (bayLoaded.Status == MaterialBayStatus.Loaded)
                            {
                              if (bayLoaded.MaterialType == MaterialTypes.Support && supporttypecount < 2)
                              {
                                if (supportTypes[supporttypecount])
                                {
                                  bayLoaded.Status = MaterialBayStatus.Active;
                                }
                                supporttypecount++;
                              }
                              else if (modeltypecount < 2)
                              {
                                if (modelTypes[modeltypecount])
                                {
                                  bayLoaded.Status = MaterialBayStatus.Active;
                                }
                                modeltypecount++;
                              }
                            }
                          }
                          else
                          {
                            bayLoaded.InitialMaterial = 0;
                            bayLoaded.RemainingMaterial = 0;
                          }

                          // Bays are added in document order, and later code indexes MaterialBays
                          // by BayNum - 1, so bay N must be the Nth element processed.
                          psi.MaterialBays.Add(bayLoaded);
                        }
                        catch (Exception e)
                        {
                          Logger.Error(e, string.Format(
                                         "*** Exception in PrinterStatusService.UpdatePrinterStatusFromFile while processing bay {0} tag for printer {1}. {2}",
                                         counter, psi.Printer.Name, e.Message));
                        }
                      }
                    }


                    //Winnow out particularly notable bays


                    List<MaterialBayItem> modelBays = new List<MaterialBayItem>();
                    List<MaterialBayItem> supportBays = new List<MaterialBayItem>();

                    // Sorts non-empty bays into model and support lists by the type set during bay
                    // parsing; a bay left with any other type is in neither list.
                    foreach (MaterialBayItem bay in psi.MaterialBays)
                    {
                      if (!bay.IsEmpty)
                      {
                        if (bay.MaterialType == MaterialTypes.Model)
                        {
                          modelBays.Add(bay);
                        }
                        else if (bay.MaterialType == MaterialTypes.Support)
                        {
                          supportBays.Add(bay);
                        }
                      }
                    }

                    // The active model bay is the first one marked Active, or the only model bay
                    // when exactly one exists. With two model bays and none Active,
                    // ModelMaterialType becomes empty.
                    MaterialBayItem activeModelBay = modelBays.Find(delegate (MaterialBayItem bay) { return bay.Status == MaterialBayStatus.Active; });
                    if (activeModelBay == null && modelBays.Count == 1)
                    {
                      activeModelBay = modelBays[0];
                    }

                    MaterialBayItem activeSupportBay = supportBays.Find(delegate (MaterialBayItem bay) { return bay.Status == MaterialBayStatus.Active; });
                    if (activeSupportBay == null && supportBays.Count == 1)
                    {
                      activeSupportBay = supportBays[0];
                    }

                    psi.ModelMaterialType = activeModelBay == null ? String.Empty : activeModelBay.Name;
                    psi.SupportMaterialType = activeSupportBay == null ? String.Empty : activeSupportBay.Name;
                    psi.ModelMaterialCapacity = modelBayCapacity;
                    psi.SupportMaterialCapacity = supportBayCapacity;

                    // Pads capacity for bays counted without initial material: if the last loaded
                    // bay of the type held 92.4, one extra bay gives 92.4 + 1 × 92.4 = 184.8. If
                    // no bay of that type had a positive amount, capacity is forced to 100.
                    if (loadedModelMaterials > 0)
                    {
                      if (modelBayRemaining <= 0)
                      {
                        psi.ModelMaterialCapacity = 100;
                      }
                      else
                      {
                        psi.ModelMaterialCapacity += (loadedModelMaterials * modelBayRemaining);
                      }
                    }

                    if (loadedSupportMaterials > 0)
                    {
                      if (supportBayRemaining <= 0)
                      {
                        psi.SupportMaterialCapacity = 100;
                      }
                      else
                      {
                        psi.SupportMaterialCapacity += (loadedSupportMaterials * supportBayRemaining);
                      }
                    }

                    // If one of the bay types is not in use then the number for that type will be 0.  This brings us back to pre consumption screens where we're assuming 100
                    // unless the bay flags something going lower than that much material.
                    if (psi.ModelMaterialCapacity == 0 && psi.SupportMaterialCapacity > 0)
                    {
                      // Example: model 0 and support 60 gives model 60; the reverse mirror below
                      // works the same way.
                      psi.ModelMaterialCapacity = psi.SupportMaterialCapacity;
                    }

                    if (psi.SupportMaterialCapacity == 0 && psi.ModelMaterialCapacity > 0)
                    {
                      psi.SupportMaterialCapacity = psi.ModelMaterialCapacity;
                    }

                    // If it's empty and not available,  simulate 100%.
                    if (psi.ModelMaterialCapacity == 0)
                    {
                      // Reached only when both types were zero, so each ends at 100 as a
                      // percentage-style default.
                      psi.ModelMaterialCapacity = 100;
                    }

                    if (psi.SupportMaterialCapacity == 0)
                    {
                      psi.SupportMaterialCapacity = 100;
                    }


                    // Must run before the bay-to-nozzle mapping below, which looks up
                    // psi.ExtruderItems by rack number.
                    ParseExtruders(psi, xmlDoc);

                    // Only the first two OvenZone elements are read. With fewer than two, the
                    // missing element is null and the resulting exception is logged. Assignments
                    // run in order current1, current2, target1, target2, so with one zone only its
                    // current temperature is set.
                    XmlNodeList zones = xmlDoc.GetElementsByTagName("OvenZone");
                    try
                    {
                        if (!String.IsNullOrEmpty(zones[0].Attributes["currentTemp"].Value))
                          psi.OvenZone1Temp = Double.Parse(zones[0].Attributes["currentTemp"].Value);
                        if (!String.IsNullOrEmpty(zones[1].Attributes["currentTemp"].Value))
                          psi.OvenZone2Temp = Double.Parse(zones[1].Attributes["currentTemp"].Value);
                        if (!String.IsNullOrEmpty(zones[0].Attributes["targetTemp"].Value))
                          psi.OvenZone1SetTemp = Double.Parse(zones[0].Attributes["targetTemp"].Value);
                        if (!String.IsNullOrEmpty(zones[1].Attributes["targetTemp"].Value))
                          psi.OvenZone2SetTemp = Double.Parse(zones[1].Attributes["targetTemp"].Value);
                    }
                    catch (Exception e)
                    {
                      Logger.Error(e, string.Format("*** PW: Exception in PrinterStatusService.UpdatePrinterStatusFromFile, reading/parsing temperature fields for printer {0}", psi.Printer.Name));
                    }

                    // A missing modCount attribute throws outside the inner try and aborts the
                    // update; only a non-numeric value is caught and logged.
                    if (!String.IsNullOrEmpty(xmlDoc.SelectSingleNode("Status/General").Attributes["modCount"].Value))
                    {
                      try
                      {
                        psi.ModCount = Convert.ToInt32(xmlDoc.SelectSingleNode("Status/General").Attributes["modCount"].Value);
                      }
                      catch (Exception e)
                      {
                        Logger.Error(e, string.Format("*** PW: Exception in PrinterStatusService.UpdatePrinterStatusFromFile, reading/parsing modcount field for printer {0}.", psi.Printer.Name));
                      }
                    }

                    //Maps client toolnames to MaterialBay indexes ie) which tools will be mapped to which bays

                    var MaterialBayExtruderMappings = new ObservableCollection<MaterialBayExtruderMapping>();

                    // Pairs every listed bay with the extruder whose rack number equals that bay's
                    // number, for example rack letter 'B' with bay 2. When no extruder sits at
                    // that rack, the nozzle name "emptyTool" is used instead.
                    foreach (var bay in psi.MaterialBays)
                    {
                      var ClientBay = new MaterialBayExtruderMapping();
                      ClientBay.Bay = bay;
                      // Indexes MaterialBays by BayNum - 1, so a bay whose number is beyond the
                      // list length throws and aborts the update.
                      if(psi.ExtruderItems.Where(item => item.RackLocation == psi.MaterialBays[bay.BayNum - 1].BayNum).ToList().Count > 0)
                      {
                      ClientBay.NozzleName = psi.ExtruderItems.Where(item => item.RackLocation == psi.MaterialBays[bay.BayNum - 1].BayNum).First().ExtruderHotEndName;
                      }
                      else
                      {
                        ClientBay.NozzleName = "emptyTool";
                      }
                      MaterialBayExtruderMappings.Add(ClientBay);
                    }

                    // Reassigns PrinterSystemTime straight from the parser's result, replacing the
                    // value set in the serverTime block above; an unparsable time sets it to null
                    // here.
                    psi.PrinterSystemTime = StatusFileUtility.GetDateTimeValue(xmlDoc.SelectSingleNode("Status/General").Attributes["serverTime"].Value);

                    //start updating queue items
                    MultiExtruderCurrentJobExtractor.updateStatusItem(psi, xmlDoc, MaterialBayExtruderMappings);
                    // The current-job extractor receives the mapping built above. The queue and
                    // supported-materials extractors only read the document, and all three run
                    // after every field above has been filled.
                    MultiExtruderQueueExtractor.updateStatusItem(psi, xmlDoc);
                    MultiExtruderSupportedMaterialsExtractor.updateStatusItem(psi, xmlDoc);

                    //Warnings
                    if (psi.Status == MultiExtruderPrinterStates.PendingStart)
                    {
                      // Runs after the extractors because the warnings are written onto
                      // psi.Queue[0].
                      CheckForPendingStartWarnings(psi, MaterialBayExtruderMappings);
                    }
                    //End warnings

                  }
                }
            }
            catch (Exception e)
            {
                // An Offline item keeps its status and the failure is not logged; any other status
                // becomes BadStatus.
                if (psi.Status != MultiExtruderPrinterStates.Offline)
                {
                    psi.Status = MultiExtruderPrinterStates.BadStatus;
                    Logger.Error(e, string.Format("*** PW: Exception in PrinterStatusService.UpdatePrinterStatusFromFile for printer {0}.", psi.Printer.Name));
                }
            }
        }

      /// <summary>
      /// Rebuilds the extruder list from Tool elements and records an in-situ camera when one is
      /// present. Tools without a type, or with a type other than Extruder or Camera, are skipped.
      /// The new list is assigned only after every tool parses, so one bad tool leaves
      /// ExtruderItems as it was before the call.
      /// </summary>
      private static void ParseExtruders(MultiExtruderPrinterStatusItem psi, XmlDocument statusXml)
      {
        try
        {
          var tools = statusXml.GetElementsByTagName("Tool");
          var extruderAssemblies = statusXml.GetElementsByTagName("ExtruderAssembly");

          ObservableCollection<ExtruderItem> tempExtruderList = new ObservableCollection<ExtruderItem>();


          foreach (XmlNode tool in tools)
          {
            var toolTypeString = tool.Attributes["type"];


            if (toolTypeString != null)
            {
              if (toolTypeString.Value == "Extruder")
              {
                var extruderItem = new ExtruderItem();
                // A hot end named "Undefined" is stored under a fixed placeholder name; its
                // temperatures and odometers are still read below.
                if ((tool.SelectSingleNode("ExtruderAssembly/ExtruderHotEnd").Attributes["name"].Value == "Undefined"))
                {
                  // Converts the rack letter to a 1-based number: 'A' or 'a' gives 65 - 64 = 1,
                  // 'C' gives 3. A rack value longer than one character makes Char.Parse throw.
                  extruderItem.RackLocation = Char.ToUpper(Char.Parse(tool.Attributes["rackLocation"].Value)) - 64;
                  extruderItem.ExtruderHotEndName = "Nozzle Reading Error";
                }
                else
                {
                  extruderItem.RackLocation = Char.ToUpper(Char.Parse(tool.Attributes["rackLocation"].Value)) - 64;
                  extruderItem.ExtruderHotEndName = tool.SelectSingleNode("ExtruderAssembly/ExtruderHotEnd").Attributes["name"].Value;
                }

                // Every hot-end and drive attribute is required and parsed with the current
                // culture; any missing or non-numeric value aborts the whole tool list.
                extruderItem.ExtruderCurrentTemp1 = Double.Parse(tool.SelectSingleNode("ExtruderAssembly/ExtruderHotEnd").Attributes["currentTemp1"].Value);
                extruderItem.ExtruderCurrentTemp2 = Double.Parse(tool.SelectSingleNode("ExtruderAssembly/ExtruderHotEnd").Attributes["currentTemp2"].Value);
                extruderItem.TipOdometer = Double.Parse(tool.SelectSingleNode("ExtruderAssembly/ExtruderHotEnd").Attributes["odometerTime"].Value);
                extruderItem.TipWarnLimit = Double.Parse(tool.SelectSingleNode("ExtruderAssembly/ExtruderHotEnd").Attributes["warnLimitTime"].Value);
                extruderItem.TipErrorLimit = Double.Parse(tool.SelectSingleNode("ExtruderAssembly/ExtruderHotEnd").Attributes["errorLimitTime"].Value);
                extruderItem.MotorOdometer = Double.Parse(tool.SelectSingleNode("ExtruderAssembly/ExtruderDrive").Attributes["motorOdometerVolume"].Value);
                extruderItem.DriveOdometer = Double.Parse(tool.SelectSingleNode("ExtruderAssembly/ExtruderDrive").Attributes["driveOdometerVolume"].Value);
                extruderItem.MotorWarnLimit = Double.Parse(tool.SelectSingleNode("ExtruderAssembly/ExtruderDrive").Attributes["motorWarnLimitVolume"].Value);
                extruderItem.DriveWarnLimit = Double.Parse(tool.SelectSingleNode("ExtruderAssembly/ExtruderDrive").Attributes["driveWarnLimitVolume"].Value);
                extruderItem.MotorErrorLimit = Double.Parse(tool.SelectSingleNode("ExtruderAssembly/ExtruderDrive").Attributes["motorErrorLimitVolume"].Value);
                extruderItem.DriveErrorLimit = Double.Parse(tool.SelectSingleNode("ExtruderAssembly/ExtruderDrive").Attributes["driveErrorLimitVolume"].Value);
                tempExtruderList.Add(extruderItem);
              }
              else if (toolTypeString.Value == "Camera")
              {
                // Only a camera tool with a CameraTool child and a cameraType attribute sets
                // InSituCamera; other fields become null when absent. If several cameras appear,
                // the last one wins.
                XmlNode cameraTool = tool.SelectSingleNode("CameraTool");
                if (cameraTool != null)
                {
                  var cameraType = cameraTool.Attributes["cameraType"];
                  if (cameraType != null)
                  {
                    psi.InSituCamera = new InSituCameraInfo()
                    {
                      CameraType = cameraType.Value,
                      ModelNumber = cameraTool.Attributes["modelNumber"] == null ? null : cameraTool.Attributes["modelNumber"].Value,
                      RackLocation = tool.Attributes["rackLocation"] == null ? null : tool.Attributes["rackLocation"].Value,
                      SerialNumber = cameraTool.Attributes["serialNumber"] == null ? null : cameraTool.Attributes["serialNumber"].Value,
                      ToolType = toolTypeString.Value
                    };
                  }
                }
              }
            }
          }
          psi.ExtruderItems = tempExtruderList;
      }
        catch (Exception e)
        {
                Logger.Error(e, string.Format("*** PW: Exception in PrinterStatusService.UpdatePrinterStatusFromFile, reading/parsing odometers for printer {0}", psi.Printer.Name));
        }
    }

    /// <summary>
    /// Returns the row's double value when the named column exists and null otherwise, so a missing
    /// column is not an error.
    /// </summary>
    private static Double? TryGetDoubleValue(IStatusRow statusRow, string nameOfKey)
    {
      if (statusRow.HasColumn(nameOfKey))
      {
        return statusRow.GetDoubleValue(nameOfKey);
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Compares the next queued job's material and nozzle needs with the current bay mappings and
    /// sets per-bay change warnings on that job. Results are collected in four slots indexed by
    /// BayNum - 1 and only applied to the job at the end.
    /// </summary>
    private static void CheckForPendingStartWarnings(MultiExtruderPrinterStatusItem psi, ObservableCollection<MaterialBayExtruderMapping> mappings)
    {
      #region

      // Guards against being called without a pending job; it logs with the printer's unique ID
      // and returns without touching any job.
      if (psi.Status != MultiExtruderPrinterStates.PendingStart || psi.Queue == null || psi.Queue.Count == 0)
      {
        Logger.Error("*** ERROR in PrinterStatusService.CheckForPendingStartWarnings, unexpected data.  Printer {0}", psi.Printer.UniqueID);
        return;
      }

      var printerGender = psi.Printer.Gender;
      var nextJob = psi.Queue[0];

      //There will never be more than four materials in a single print
      var warningStatus = new MappingWarningInstruction[4];

      //mark existing mappings
      foreach (var info in nextJob.MaterialExtruderInfoList)
      {
        // First pass: any bay already holding the required material on the required nozzle is
        // marked NoWarnings. That slot is then no longer free for the fallbacks in the second
        // pass.
        if (mappings.Where(relation => relation.Bay.MaterialId == info.MaterialID
                                                                    && relation.NozzleName == info.ExtruderHotEndName).ToList().Count > 0)
        {
          var found = mappings.Where(relation => relation.Bay.MaterialId == info.MaterialID
                                                                    && relation.NozzleName == info.ExtruderHotEndName).First();
          // A bay number above four indexes outside the slot array and throws; the caller's catch
          // then reports BadStatus.
          warningStatus[found.Bay.BayNum - 1] = MappingWarningInstruction.NoWarnings;
        }
      }

      //mark different nozzles
      //mark different materials
      //check for in use
      foreach (var info in nextJob.MaterialExtruderInfoList)
      {
        // Second pass, only for requirements with no exact match. Each one claims at most one
        // still-unclaimed slot, so two unmet requirements cannot share a bay's warning.
        Boolean foundBetterMap = false;

        if (mappings.Where(relation => relation.Bay.MaterialId == info.MaterialID
                                                         && relation.NozzleName == info.ExtruderHotEndName).ToList().Count <= 0)
        {

          //This material is loaded but the nozzle is not in the right bay.
          if (mappings.Where(relation => relation.Bay.MaterialId == info.MaterialID).ToList().Count > 0)
          {
            //Find bays with this material. For each if it block needs changing, say so

            foreach (var found in mappings.Where(relation => relation.Bay.MaterialId == info.MaterialID).ToList())
            {
              // Material loaded but on another nozzle: the first such bay not yet claimed asks for
              // a nozzle change. For example, the job wants material M on nozzle T1 while bay 3
              // holds M on T2, so slot 3 gets ChangeNozzle.
              if (warningStatus[found.Bay.BayNum - 1].Equals(MappingWarningInstruction.NoInstruction))
              {
                warningStatus[found.Bay.BayNum - 1] = MappingWarningInstruction.ChangeNozzle;
                foundBetterMap = true;
                break;
              }
            }

            //no alternative was found, so give the least bad choice for now
            if (!foundBetterMap)
            {
              // Fallback takes the first unclaimed slot. If every slot is already claimed,
              // FindIndex returns -1 and the index throws, which the caller turns into BadStatus.
              warningStatus[Array.FindIndex(warningStatus, i => i.Equals(MappingWarningInstruction.NoInstruction))] =
                MappingWarningInstruction.ChangeNozzleAndMaterial;
              foundBetterMap = true;
            }
          }
          else
          {
            //The nozzle is in use, but with an incorrect material loaded
            if (mappings.Where(relation => relation.NozzleName == info.ExtruderHotEndName).ToList().Count > 0)
            {
              // Nozzle present but holding a different material: the first unclaimed bay with that
              // nozzle asks for a material change.
              foreach (var found in mappings.Where(relation => relation.NozzleName == info.ExtruderHotEndName).ToList())
              {
                if (warningStatus[found.Bay.BayNum - 1].Equals(MappingWarningInstruction.NoInstruction))
                {
                  warningStatus[found.Bay.BayNum - 1] = MappingWarningInstruction.ChangeMaterial;
                  foundBetterMap = true;
                  break;
                }
              }

              //no alternative was found, so give the least bad choice for now
              if (!foundBetterMap)
              {
                warningStatus[Array.FindIndex(warningStatus, i => i.Equals(MappingWarningInstruction.NoInstruction))] =
                  MappingWarningInstruction.ChangeNozzleAndMaterial;
                foundBetterMap = true;
              }
            }
            else
            {
              //If it is found in no bay...then this part of the job cannot complete in any case
              if (!foundBetterMap)
              {
                // Neither the material nor the nozzle is mounted anywhere, so the first unclaimed
                // slot gets both warnings.
                warningStatus[Array.FindIndex(warningStatus, i => i.Equals(MappingWarningInstruction.NoInstruction))] =
                  MappingWarningInstruction.ChangeNozzleAndMaterial;
                foundBetterMap = true;
              }
            }
          }
        }

      }

      // Slots are 0-based but the warning setters take 1-based bay numbers, hence the counter
      // starting at 1.
      int counter = 1;
      foreach (var warning in warningStatus)
      {
        // Slots never claimed keep their initial value and fall through to the default case,
        // producing no warning.
        switch (warning)
        {
          case MappingWarningInstruction.NoWarnings:
            break;
          case MappingWarningInstruction.ChangeNozzle:
            AddNozzleWarning(nextJob, counter);
            break;
          case MappingWarningInstruction.ChangeMaterial:
            AddMaterialWarning(nextJob, counter);
            break;
          case MappingWarningInstruction.ChangeNozzleAndMaterial:
            AddNozzleWarning(nextJob, counter);
            AddMaterialWarning(nextJob, counter);
            break;
          default:
            //No others defined at this time.
            break;
        }
        counter++;
      }
      #endregion


    }

    /// <summary>
    /// Removes one trailing color suffix from a material name: "MAT_RED" becomes "MAT", while
    /// "MAT_RED_BLK" becomes "MAT_RED" because only the first match is stripped. A name without a
    /// suffix is returned as is, and a null name throws.
    /// </summary>
    public static String TrimColorCode(String materialName)
    {

      String returnString = materialName;

      foreach (var colorCode in colorCodes)
      {
        if (returnString.EndsWith(colorCode, StringComparison.InvariantCulture))
        {
          // Because the suffix is known to end the string, cutting at its last occurrence removes
          // exactly that trailing copy even if it also appears earlier.
          returnString = returnString.Substring(0, returnString.LastIndexOf(colorCode, StringComparison.InvariantCulture));
          break;
        }
      }

      return returnString;
    }

    /// <summary>
    /// Deletes the file and reports success as a boolean; any exception from File.Delete results in
    /// false instead of propagating.
    /// </summary>
    public static Boolean TryDelete(String fname)
    {
      try
      {
        File.Delete(fname);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Sets the change-material flag for bay 1 to 4 on the job; any other number changes nothing.
    /// </summary>
    public static void AddMaterialWarning(MultiExtruderJobItem nextJob, int mapNum)
    {
      switch (mapNum)
      {
        default:
          break;
        case 1:
          nextJob.ChangeMaterial1Warning = true;
          break;
        case 2:
          nextJob.ChangeMaterial2Warning = true;
          break;
        case 3:
          nextJob.ChangeMaterial3Warning = true;
          break;
        case 4:
          nextJob.ChangeMaterial4Warning = true;
          break;
      }
    }

    /// <summary>
    /// Sets the change-nozzle flag for bay 1 to 4 on the job; any other number changes nothing.
    /// </summary>
    public static void AddNozzleWarning(MultiExtruderJobItem nextJob, int mapNum)
    {
      switch (mapNum)
      {
        default:
          break;
        case 1:
          nextJob.ChangeNozzle1Warning = true;
          break;
        case 2:
          nextJob.ChangeNozzle2Warning = true;
          break;
        case 3:
          nextJob.ChangeNozzle3Warning = true;
          break;
        case 4:
          nextJob.ChangeNozzle4Warning = true;
          break;
      }
    }

  }
}
