/*
 * Turns the queued jobs in a multi-extruder status XML document into MultiExtruderJobItem objects
 * and appends them to the printer status item's Queue. For each QueuedPart it builds one
 * MaterialExtruderInfo per PartDescription child, pairs it by position with the temperature
 * offsets, and classifies it as model or support from a materials JSON table keyed by printer
 * type. After each job is added, SetJobWarnings totals the remaining material per material ID
 * across the printer's bays and flags the job's bay slots where a material's total need exceeds
 * what is loaded. The status item's Queue, Printer and MaterialBays must already exist.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using FDMStatusTypes.StatusParsing.Utility;

namespace FDMStatusTypes.MultiExtruderStatusFile
{
    public class MultiExtruderQueueExtractor
    {
        // Parses the multi-extrusion queue out of the status xml. The format for multi extrusion status
        // is incredibly different from fortus, so this has been rewritten from scratch.
        public static void updateStatusItem(MultiExtruderPrinterStatusItem mpsi, XmlDocument statusXml)
        {
            // Finds QueuedPart elements anywhere in the document, in document order, and that
            // order becomes the queue order.
            XmlNodeList queuedJobs = statusXml.GetElementsByTagName("QueuedPart");
            if (queuedJobs != null)
            {
                for (int j = 0; j < queuedJobs.Count; j++)
                {
                    XmlNode jobNode = queuedJobs[j];
                    //name for each queued job
                    string jobName = jobNode.SelectSingleNode("QueueInformation").Attributes["jobName"].Value;

                    DateTime now = DateTime.Now;
                    // A null PrinterSystemTime formats as an empty string, so the printer's own
                    // clock is used only when it reported one; otherwise the local clock is kept.
                    if (!string.IsNullOrEmpty(mpsi.PrinterSystemTime.ToString()))
                    {
                        now = mpsi.PrinterSystemTime.Value;
                    }

                    DateTime? submitTime = StatusFileUtility.GetDateTimeValue(queuedJobs[j].SelectSingleNode("QueueInformation").Attributes["submitTime"].Value);
                    // Keeps the parsed clock value but marks it Local; an unparseable submit time
                    // falls back to the local current time.
                    DateTime utcTime = submitTime.HasValue ? new DateTime(submitTime.Value.Ticks, DateTimeKind.Local) : DateTime.Now;
                    // estimatedBuildTime must be a whole number of seconds; int.Parse throws
                    // otherwise and ends the update with earlier jobs already in the Queue.
                    int estTimeSec = int.Parse(queuedJobs[j].SelectSingleNode("PartDescription").Attributes["estimatedBuildTime"].Value);

                    ObservableCollection<MaterialExtruderInfo> mei = new ObservableCollection<MaterialExtruderInfo>();
                    // Each child of PartDescription is taken as one material-and-extruder entry,
                    // and its position is the index into tempOffsets.
                    XmlNodeList materialExtruderList = queuedJobs[j].SelectSingleNode("PartDescription").ChildNodes;  
                    // There must be one offset for each child of PartDescription, or the indexing
                    // below goes out of range. float.Parse uses the invariant culture.
                    List<float> tempOffsets = queuedJobs[j].SelectSingleNode("PartDescription").Attributes["temperatureOffsets"].Value.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToList();

                    // Loaded once per queued job; the dictionary maps a printer type string to the
                    // materials known for it, each with an Id and a Use.
                    Dictionary<string, IList<MaterialRepresentation>> materialsData = ParseUtils.FetchMaterialsData("materialsData.json");
                    // This string must be a key in materialsData, or the lookups below throw
                    // KeyNotFoundException.
                    string printerType = mpsi.Printer.Gender.Type.ToPrinterTypeString();

                    //Get the model/support type of each material/extruder & add them to our collection of MaterialExtruderInfo
                    int i = 0;
                    foreach (XmlNode materialExtruder in materialExtruderList)
                    {
                        // The amounts are parsed with double.Parse in the current culture, unlike
                        // the offsets, which use the invariant culture.
                        MaterialExtruderInfo materialExtruderInfo = new MaterialExtruderInfo(materialExtruder.SelectSingleNode("Material").Attributes["materialName"].Value,
                                                                                              materialExtruder.SelectSingleNode("Material").Attributes["materialID"].Value,
                                                                                              materialExtruder.Attributes["extruderHotEndName"].Value,
                                                                                              double.Parse(materialExtruder.Attributes["totalForJob"].Value),
                                                                                              double.Parse(materialExtruder.Attributes["remainingForJob"].Value),
                                                                                              tempOffsets[i]
                                                                                              );

                        // A material ID that is not in the list for this printer type becomes
                        // Model. This check and the next one together always set exactly one
                        // type.
                        if (materialsData[printerType].Where(t => t.Id == materialExtruderInfo.MaterialID).ToList().FirstOrDefault()?.Use == MaterialRepresentation.Useage.Support)
                        {
                            materialExtruderInfo.MaterialType = MaterialTypes.Support;
                        }

                        if (materialsData[printerType].Where(t => t.Id == materialExtruderInfo.MaterialID).ToList().FirstOrDefault()?.Use != MaterialRepresentation.Useage.Support)
                        {
                            materialExtruderInfo.MaterialType = MaterialTypes.Model;
                        }  
                        
                        mei.Add(materialExtruderInfo);
                        // Moves to the offset paired with the next child.
                        i++;
                    }
                    
                    // Passed as the raw comma-separated string; the job constructor splits it into
                    // an array.
                    string sliceHeights = queuedJobs[j].SelectSingleNode("PartDescription").Attributes["sliceHeights"].Value;

                    // The queue GUID becomes the job's JobId.
                    string queueId = queuedJobs[j].SelectSingleNode("QueueInformation").Attributes["queueGUID"].Value;

                    // Confidential and oven offset are read from the queued job's own
                    // description. "1" parses as true and "0" as
                    // false.
                    string confidential = jobNode.SelectSingleNode("PartDescription").Attributes["confidential"].Value;
                    bool confidentialBool = false;
                    if(!string.IsNullOrEmpty(confidential))
                    {
                        // Any non-zero integer gives true; an empty attribute leaves false; text
                        // that is not an integer throws FormatException.
                        confidentialBool = Convert.ToBoolean(Convert.ToInt32(confidential));
                    }

                    // The printer time chosen above becomes the job's PrinterSystemTime, which
                    // EstCompletionDateTime counts from.
                    MultiExtruderJobItem queuedJob = new MultiExtruderJobItem(jobName, queueId, now, utcTime, estTimeSec, sliceHeights, mei, mpsi.Printer.Gender.Type, confidentialBool);

                    // The job is in the Queue before its remaining fields are set; because it is
                    // the same object, those later assignments still show in the Queue.
                    mpsi.Queue.Add(queuedJob);

                    // 1-based: the first QueuedPart gets index 1.
                    queuedJob.QueueIndex = (short)(j + 1);

                    queuedJob.Owner = jobNode.SelectSingleNode("QueueInformation").Attributes["owner"].Value;

                    queuedJob.PackList = jobNode.SelectSingleNode("PartDescription").Attributes["pack"].Value;

                    string ovenTempOffset = jobNode.SelectSingleNode("PartDescription").Attributes["ovenTempOffset"].Value;
                    // An empty offset leaves OvenTempOffset at 0.
                    if (!string.IsNullOrEmpty(ovenTempOffset))
                    {
                        queuedJob.OvenTempOffset = float.Parse(ovenTempOffset, CultureInfo.InvariantCulture);
                    }

                    // Relies on the status item's MaterialBays already holding the current bays;
                    // otherwise no totals exist and no warnings are set.
                    SetQueuedJobWarnings(queuedJob, mpsi);
                }
            }
        }

        
        /// <summary>
        /// Queued jobs use the same warning rules as any other job.
        /// </summary>
        private static void SetQueuedJobWarnings(MultiExtruderJobItem jobItem, MultiExtruderPrinterStatusItem psi)
        {
            SetJobWarnings(jobItem, psi);
        }

        /*
         * Iterate through extruder info list on job item look for warnings. If there are any dial in a warning in this spot.
         */
        public static void SetJobWarnings(MultiExtruderJobItem jobItem, MultiExtruderPrinterStatusItem psi)
        {
            //Iterate through printer bank list and get a total for each material left in the printer.
            ObservableCollection<MaterialTotal> materialTotals = new ObservableCollection<MaterialTotal>();

            // Builds one running total per material ID: bays 1 and 3 holding the same ID with 50
            // and 30 give one total of 80.
            foreach (var bay in psi.MaterialBays)
            {
                // The first bay always starts a new total; later bays either add to a matching
                // total or start one.
                if (materialTotals.Count == 0)
                {
                    materialTotals.Add(new MaterialTotal(bay.MaterialId, bay.RemainingMaterial));
                }
                else
                {
                    if (materialTotals.Where(mat => mat.MaterialId == bay.MaterialId).ToList().Count > 0)
                    {
                        // First returns the stored total object, so its RemainingMaterial is
                        // increased in place.
                        materialTotals.Where(mat => mat.MaterialId == bay.MaterialId).First().RemainingMaterial += bay.RemainingMaterial;
                    }
                    else
                    {
                        materialTotals.Add(new MaterialTotal(bay.MaterialId, bay.RemainingMaterial));
                    }
                }
            }

            //dial in which warnings we need to show
            foreach (var mei in jobItem.MaterialExtruderInfoList)
            {
                //if total material needed is higher that material left
                if (materialTotals.Where(mat => mat.MaterialId == mei.MaterialID).ToList().Count > 0)
                {
                    // Strictly greater: a job needing exactly the loaded amount gets no warning.
                    // With 80 loaded and 100 needed, the warning is set.
                    if (mei.EstTotalMaterialForJob > materialTotals.Where(mat => mat.MaterialId == mei.MaterialID).First().RemainingMaterial)
                    {
                        // The flag goes to the first bay in MaterialBays order that holds this
                        // material, so in the example above bay 1 gets Material1OOMWarning; bay
                        // numbers outside 1 to 4 set no flag. Flags are only ever set to true
                        // here, never cleared.
                        switch (psi.MaterialBays.Where(bay => bay.MaterialId == mei.MaterialID).First().BayNum)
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
    }
}
