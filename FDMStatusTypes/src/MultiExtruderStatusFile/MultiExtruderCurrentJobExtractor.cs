/*
 * Reads the CurrentJob section of a printer status XML document into a new MultiExtruderJobItem on
 * the status item, then derives per-bay extruder temperature offsets and out-of-material warnings
 * from it. updateStatusItem does nothing unless a CurrentJob node exists and QueueInformation
 * carries a non-empty jobName. It builds the job from the required attributes first, then fills
 * optional fields only when their attributes are non-empty. Only after that does it call
 * setExtruderTempOffsets and then SetJobWarnings, since both read mpsi.CurrentJob. Material type
 * classification depends on materialsData.json, loaded through ParseUtils.FetchMaterialsData and
 * keyed by printer type.
 */
using FDMStatusTypes.StatusParsing.Utility;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace FDMStatusTypes.MultiExtruderStatusFile
{
    public class MultiExtruderCurrentJobExtractor
    {
        public static void updateStatusItem(MultiExtruderPrinterStatusItem mpsi, XmlDocument statusXml, ObservableCollection<MaterialBayExtruderMapping> mappings)
        {
            // The null-conditional gives null when QueueInformation is absent, and the check below
            // treats that like an empty name, leaving mpsi.CurrentJob as it was.
            string jobName = statusXml.SelectSingleNode("Status/CurrentJob/QueueInformation")?.Attributes["jobName"].Value;
            if (statusXml.SelectSingleNode("//CurrentJob") != null && !string.IsNullOrEmpty(jobName))
            {
                // The printer's own clock is used when PrinterSystemTime has a value (its string
                // form is empty otherwise), and the local clock when it does not.
                DateTime systemTime = DateTime.Now;
                if (!string.IsNullOrEmpty(mpsi.PrinterSystemTime.ToString()))
                {
                    systemTime = mpsi.PrinterSystemTime.Value;
                }

                var submittedDateTime = StatusFileUtility.GetDateTimeValue(statusXml.SelectSingleNode("Status/CurrentJob/QueueInformation").Attributes["submitTime"].Value);
                // Re-wrapping the ticks keeps the same clock reading but marks it Local; an
                // unparseable submitTime gives null, and then the current local time is used.
                DateTime actualSubmitDateTime = (submittedDateTime != null) ? new DateTime(submittedDateTime.Value.Ticks, DateTimeKind.Local) : DateTime.Now;

                string estimatedBuildTime = statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["estimatedBuildTime"].Value;

                // An empty estimate becomes "0" so that Int32.Parse in the job constructor gets a
                // number.
                if (String.IsNullOrEmpty(estimatedBuildTime))
                {
                    estimatedBuildTime = "0";
                }

                //Gets material extruder info
                ObservableCollection<MaterialExtruderInfo> materialExtruderInfoList = new ObservableCollection<MaterialExtruderInfo>();
                // Each child of PartDescription is one extruder entry and must have a Material
                // child plus the attributes read below. The nth child takes the nth value of
                // temperatureOffsets; for example, "1.5,-2" with two children gives offsets 1.5
                // and -2.
                XmlNodeList materialExtruderNodeList = statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").ChildNodes;
                XmlNodeList materialBayList = statusXml.GetElementsByTagName("MaterialBay");
                // The settings are indexed below by the printer type string, giving the list of
                // material definitions matched against each extruder's material ID.
                var materialSettings = ParseUtils.FetchMaterialsData("materialsData.json");
                // Offsets parse with the invariant culture's float rules. An empty attribute makes
                // float.Parse throw.
                var tempOffsetList = statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["temperatureOffsets"].Value
                    .Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToList();
                int extruderTempOffsetCounter = 0;

                // Converts the printer gender type into the key under which materialsData.json
                // stores that printer's materials.
                var genderToStringDictionary = PrinterTypesExtensions.ToPrinterTypeString(mpsi.Printer.Gender.Type);
                var mat = materialSettings[genderToStringDictionary];
                foreach (XmlNode materialExtruderInfoNode in materialExtruderNodeList)
                {
                    MaterialExtruderInfo materialExtruderInfo = new MaterialExtruderInfo(
                        materialExtruderInfoNode.SelectSingleNode("Material").Attributes["materialName"].Value,
                        materialExtruderInfoNode.SelectSingleNode("Material").Attributes["materialID"].Value,
                        materialExtruderInfoNode.Attributes["extruderHotEndName"].Value,
                        Double.Parse(materialExtruderInfoNode.Attributes["totalForJob"].Value),
                        Double.Parse(materialExtruderInfoNode.Attributes["remainingForJob"].Value),
                        tempOffsetList[extruderTempOffsetCounter]);
                    // Material type comes from materialsData.json for this printer type, matched
                    // by material ID. A material marked Support becomes Support and any other use
                    // becomes Model, as does an ID that is not in the settings.
                    if (mat.Where(t => t.Id == materialExtruderInfo.MaterialID).ToList().FirstOrDefault()?.Use == MaterialRepresentation.Useage.Support)
                    {
                        materialExtruderInfo.MaterialType = MaterialTypes.Support;
                    }
                    // This test is the exact complement of the one above, so each extruder ends
                    // with exactly one of Support or Model.
                    if (mat.Where(t => t.Id == materialExtruderInfo.MaterialID).ToList().FirstOrDefault()?.Use != MaterialRepresentation.Useage.Support)
                    {
                        materialExtruderInfo.MaterialType = MaterialTypes.Model;
                    }
                    materialExtruderInfoList.Add(materialExtruderInfo);
                    // Advancing the counter once per child keeps the offset list aligned with
                    // child order.
                    extruderTempOffsetCounter++;
                }
                string jobSliceHeights = statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["sliceHeights"].Value;
                string queueGuid = statusXml.SelectSingleNode("Status/CurrentJob/QueueInformation").Attributes["queueGUID"].Value;

                string isConfidential = statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["confidential"].Value;
                bool confidential = false;
                if (!string.IsNullOrEmpty(isConfidential))
                {
                    // The attribute is read as an integer, and any non-zero value counts as
                    // confidential: "1" or "2" gives true, "0" gives false, and a non-numeric
                    // value throws FormatException.
                    confidential = Convert.ToBoolean(Convert.ToInt32(isConfidential));
                }
                // The job is created here, before the optional setters below, because they all
                // write to mpsi.CurrentJob.
                mpsi.CurrentJob = new MultiExtruderJobItem(jobName, queueGuid, systemTime, actualSubmitDateTime,
                    Int32.Parse(estimatedBuildTime), jobSliceHeights, materialExtruderInfoList,
                    mpsi.Printer.Gender.Type, confidential);

                //Get status info for current run
                string jobOwner = statusXml.SelectSingleNode("Status/CurrentJob/QueueInformation").Attributes["owner"].Value;
                string packList = statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["pack"].Value;
                string partComment = statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["comment"].Value;
                // The current layer is parsed now, but it is stored only later, depending on the
                // elapsed build time.
                int currentLayer = Convert.ToInt32(statusXml.SelectSingleNode("Status/CurrentJob/JobInformation").Attributes["layer"].Value);
                int totalLayers = Convert.ToInt32(statusXml.SelectSingleNode("Status/CurrentJob/JobInformation").Attributes["totalLayers"].Value);
                string writtenBy = statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["producer"].Value;

                if (!String.IsNullOrEmpty(jobOwner)) mpsi.CurrentJob.Owner = jobOwner;
                if (!string.IsNullOrEmpty(packList)) mpsi.CurrentJob.PackList = packList;
                if (!string.IsNullOrEmpty(partComment)) mpsi.CurrentJob.Comment = partComment;
                // A negative totalLayers leaves TotalLayers at whatever the constructor set.
                if (totalLayers >= 0) mpsi.CurrentJob.TotalLayers = totalLayers;
                if (!string.IsNullOrEmpty(writtenBy)) mpsi.CurrentJob.WrittenBy = writtenBy;


                string minX = statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["partMinX"].Value;
                string minY = statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["partMinY"].Value;
                string minZ = statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["partMinZ"].Value;
                string maxX = statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["partMaxX"].Value;
                string maxY = statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["partMaxY"].Value;
                string maxZ = statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["partMaxZ"].Value;

                // Only minX is tested, so the other five bounds are assumed non-empty whenever
                // minX is; each is parsed with the current culture.
                if (!string.IsNullOrEmpty(minX))
                {
                    mpsi.CurrentJob.MinX = Double.Parse(minX);
                    mpsi.CurrentJob.MinY = Double.Parse(minY);
                    mpsi.CurrentJob.MinZ = Double.Parse(minZ);
                    mpsi.CurrentJob.MaxX = Double.Parse(maxX);
                    mpsi.CurrentJob.MaxY = Double.Parse(maxY);
                    mpsi.CurrentJob.MaxZ = Double.Parse(maxZ);
                }

                string ovenTempOffset = statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["ovenTempOffset"].Value;

                if(!string.IsNullOrEmpty(ovenTempOffset))
                {
                    mpsi.CurrentJob.OvenTempOffset = float.Parse(ovenTempOffset, CultureInfo.InvariantCulture);
                }


                string jobStartTimeString = statusXml.SelectSingleNode("Status/CurrentJob/JobInformation").Attributes["startTime"].Value;
                string jobElapsedBuildTime = statusXml.SelectSingleNode("Status/CurrentJob/JobInformation").Attributes["elapsedBuildTime"].Value;

                // The start time is recorded only when both start and elapsed times are present;
                // an unparseable start string leaves StartDateTime unset.
                if (!string.IsNullOrEmpty(jobStartTimeString) && !string.IsNullOrEmpty(jobElapsedBuildTime))
                {
                    var jobStartTime = StatusFileUtility.GetDateTimeValue(jobStartTimeString);
                    if (jobStartTime != null)
                    {
                        DateTime actualJobStartTime = new DateTime(jobStartTime.Value.Ticks, DateTimeKind.Local);
                        mpsi.CurrentJob.StartDateTime = actualJobStartTime;
                    }
                }

                var endDateTime = StatusFileUtility.GetDateTimeValue(statusXml.SelectSingleNode("Status/CurrentJob/JobInformation").Attributes["endTime"].Value);
                string completionStatus = statusXml.SelectSingleNode("Status/CurrentJob/JobInformation").Attributes["completionStatus"].Value;

                // A completion time is kept only for "Success" or either casing of "User abort";
                // any other status still sets CompletionStatus below, but not CompletionDateTime.
                if (endDateTime != null && !String.IsNullOrEmpty(completionStatus))
                {
                    if (completionStatus == "Success"
                        || completionStatus == "User abort"
                        || completionStatus == "User Abort")
                    {
                        if (endDateTime != null)
                        {
                            DateTime actualCompletionDateTime = new DateTime(endDateTime.Value.Ticks, DateTimeKind.Local);
                            mpsi.CurrentJob.CompletionDateTime = actualCompletionDateTime;
                        }
                    }
                }
                

                if (!String.IsNullOrEmpty(completionStatus))
                {
                    mpsi.CurrentJob.CompletionStatus = completionStatus;
                }

                // An empty elapsed time resets both elapsed seconds and current layer to zero. A
                // negative value such as "-1" is stored as -1, and CurrentLayer is then left
                // unchanged.
                if (!string.IsNullOrEmpty(jobElapsedBuildTime))
                {
                    mpsi.CurrentJob.ElapsedBuildTimeSeconds = Int32.Parse(jobElapsedBuildTime);
                    if (mpsi.CurrentJob.ElapsedBuildTimeSeconds >= 0)
                    {
                        mpsi.CurrentJob.CurrentLayer = currentLayer;
                    }
                }
                else
                {
                    mpsi.CurrentJob.ElapsedBuildTimeSeconds = 0;
                    mpsi.CurrentJob.CurrentLayer = 0;
                }

                // Offsets are set before warnings; both rely on the extruder list of the job just
                // built.
                setExtruderTempOffsets(mpsi, mappings);
                SetJobWarnings(mpsi.CurrentJob, mpsi);
            }
        }

        /// <summary>
        /// Sums remaining material per material ID across all bays, then flags a bay-numbered
        /// warning for each extruder whose job total exceeds that sum. Example: bays 1 and 2 both
        /// hold material X with 30 and 50 remaining, giving 80; an extruder needing 100 of X flags
        /// only the first bay in MaterialBays order that holds X. BayNum values outside 1 to 4 set
        /// no flag, and flags are only ever set to true here, never cleared.
        /// </summary>
        public static void SetJobWarnings(MultiExtruderJobItem jobItem, MultiExtruderPrinterStatusItem psi)
        {
            var materialTotals = new ObservableCollection<MaterialTotal>();
            foreach (var bay in psi.MaterialBays)
            {
                // Both branches that add a new total do the same thing; the first bay is always
                // added, and later bays either add to an existing total or start a new one.
                if (materialTotals.Count != 0)
                {
                    if(materialTotals.Where(mat => mat.MaterialId == bay.MaterialId).ToList().Count > 0)
                    {
                        var tempRemainingMat = materialTotals
                            .First(mat => mat.MaterialId == bay.MaterialId).RemainingMaterial;
                        var combinedRemaining = tempRemainingMat + bay.RemainingMaterial;
                        materialTotals.First(mat => mat.MaterialId == bay.MaterialId).RemainingMaterial = combinedRemaining;
                    }
                    else
                    {
                        materialTotals.Add(new MaterialTotal(bay.MaterialId, bay.RemainingMaterial));
                    }

                }
                else
                {
                    materialTotals.Add(new MaterialTotal(bay.MaterialId, bay.RemainingMaterial));
                }
            }
            foreach (var i in jobItem.MaterialExtruderInfoList)
            {
                // Extruders whose material is in no bay get no warning.
                if (materialTotals.Where(mat => mat.MaterialId == i.MaterialID).ToList().Count > 0)
                {
                    if (i.EstTotalMaterialForJob > materialTotals.First(mat => mat.MaterialId == i.MaterialID).RemainingMaterial)
                    {
                        // The warning goes to the first bay holding the material, even when the
                        // shortfall is spread across several bays.
                        switch (psi.MaterialBays.First(bay => bay.MaterialId == i.MaterialID).BayNum)
                        {
                            case 1:
                                {
                                    jobItem.Material1OOMWarning = true;
                                    break;
                                }
                            case 2:
                                {
                                    jobItem.Material2OOMWarning = true;
                                    break;
                                }
                            case 3:
                                {
                                    jobItem.Material3OOMWarning = true;
                                    break;
                                }
                            case 4:
                                {
                                    jobItem.Material4OOMWarning = true;
                                    break;
                                }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Copies each extruder's temperature offset to the job's ExtruderTempOffset1 to 4 slots,
        /// chosen by bay number. An extruder matches a mapping when the mapped bay holds the same
        /// material ID and the nozzle name equals the extruder's hot end name. Example: a match on
        /// bay 3 gives case 2 and sets ExtruderTempOffset3. Extruders with no matching mapping, and
        /// bays outside 1 to 4, leave the slots unchanged. If several extruders map to one bay, the
        /// later one in the list wins.
        /// </summary>
        public static void setExtruderTempOffsets(MultiExtruderPrinterStatusItem mpsi, ObservableCollection<MaterialBayExtruderMapping> mappings)
        {
            foreach (var info in mpsi.CurrentJob.MaterialExtruderInfoList)
            {
                if(mappings.Where(relation => relation.Bay.MaterialId == info.MaterialID && relation.NozzleName == info.ExtruderHotEndName).ToList().Count > 0)
                {
                    // When several mappings match, the first in collection order decides the bay.
                    switch (mappings.First(relation => relation.Bay.MaterialId == info.MaterialID && relation.NozzleName == info.ExtruderHotEndName).Bay.BayNum-1)
                    {
                        case 0:
                            {
                                // The lookup finds the first list entry equal to info under
                                // MaterialExtruderInfo's Equals, and takes its offset.
                                mpsi.CurrentJob.ExtruderTempOffset1 = mpsi.CurrentJob.MaterialExtruderInfoList.First(i => i.Equals(info)).ExtruderTempOffset;
                                break;
                            }
                        case 1:
                            {
                                mpsi.CurrentJob.ExtruderTempOffset2 = mpsi.CurrentJob.MaterialExtruderInfoList.First(i => i.Equals(info)).ExtruderTempOffset;
                                break;
                            }
                        case 2:
                            {
                                mpsi.CurrentJob.ExtruderTempOffset3 = mpsi.CurrentJob.MaterialExtruderInfoList.First(i => i.Equals(info)).ExtruderTempOffset;
                                break;
                            }
                        case 3:
                            {
                                mpsi.CurrentJob.ExtruderTempOffset4 = mpsi.CurrentJob.MaterialExtruderInfoList.First(i => i.Equals(info)).ExtruderTempOffset;
                                break;
                            }
                    }
                }
            }
        }
    }
}
