/*
 * Adds a summary ExtractedStatus element to a parsed status document and fills it with display
 * values derived from the General, CurrentJob and Queue sections. The constructor appends the
 * element with each attribute preset to an empty string, or to DateTime.MinValue in round-trip
 * form for the time fields, so readers find a fixed attribute set. BuildExtractedStatus then
 * overwrites those attributes from the document: modeler state, elapsed and remaining time, layer
 * progress, queue index adjustment, material totals and current job details. It returns the same
 * XmlDocument instance it was given, and any exception is traced and swallowed, leaving whatever
 * attributes were set before the failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Xml;
using FDMStatusTypes.StatusParsing.Utility;

// ReSharper disable ConditionIsAlwaysTrueOrFalse

namespace FDMStatusTypes.StatusParsing
{
    public class StatusFileExtractedMulti
    {
        private XmlDocument _builtStatus;

        /// <summary>
        /// Keeps a reference to the caller's document rather than a copy, so the element added here
        /// and the values written later appear in that same document.
        /// </summary>
        public StatusFileExtractedMulti(XmlDocument builtStatus)
        {
            _builtStatus = builtStatus;

            CreateExtractedStatusNode();
        }

        private void CreateExtractedStatusNode()
        {
            // The path is evaluated from the document node, so this early return happens only when
            // the root element itself is named ExtractedStatus.
            if (_builtStatus.SelectSingleNode("ExtractedStatus") != null)
            {
                return;
            }

            //
            // Create node for ExtractedStatus and its attributes
            //
            var tExtractedStatus = _builtStatus.CreateElement("ExtractedStatus");

            var tCurrentModeler = _builtStatus.CreateAttribute("currentModeler");
            tCurrentModeler.Value = string.Empty;
            tExtractedStatus.Attributes.Append(tCurrentModeler);

            var tCurrentModelerIp = _builtStatus.CreateAttribute("currentModelerIP");
            tCurrentModelerIp.Value = string.Empty;
            tExtractedStatus.Attributes.Append(tCurrentModelerIp);

            var tModelerState = _builtStatus.CreateAttribute("modelerState");
            tModelerState.Value = string.Empty;
            tExtractedStatus.Attributes.Append(tModelerState);

            var tJobName = _builtStatus.CreateAttribute("partName");
            tJobName.Value = string.Empty;
            tExtractedStatus.Attributes.Append(tJobName);

            var tJobElapsedTime = _builtStatus.CreateAttribute("jobElapsedTime");
            tJobElapsedTime.Value = string.Empty;
            tExtractedStatus.Attributes.Append(tJobElapsedTime);

            var tJobTimeRemaining = _builtStatus.CreateAttribute("timeRemaining");
            tJobTimeRemaining.Value = string.Empty;
            tExtractedStatus.Attributes.Append(tJobTimeRemaining);

            var tJobTotalLayersCurrentLayer = _builtStatus.CreateAttribute("layer");
            tJobTotalLayersCurrentLayer.Value = string.Empty;
            tExtractedStatus.Attributes.Append(tJobTotalLayersCurrentLayer);

            var tControllerCmbVersion = _builtStatus.CreateAttribute("controllerCMBVersion");
            tControllerCmbVersion.Value = string.Empty;
            tExtractedStatus.Attributes.Append(tControllerCmbVersion);

            var tControllerVersion = _builtStatus.CreateAttribute("controllerVersion");
            tControllerVersion.Value = string.Empty;
            tExtractedStatus.Attributes.Append(tControllerVersion);

            var tQueueIndexAdjust = _builtStatus.CreateAttribute("queueIndexAdjust");
            tQueueIndexAdjust.Value = string.Empty;
            tExtractedStatus.Attributes.Append(tQueueIndexAdjust);

            var tStatusExplanation = _builtStatus.CreateAttribute("explanationType");
            tStatusExplanation.Value = string.Empty;
            tExtractedStatus.Attributes.Append(tStatusExplanation);

            tStatusExplanation = _builtStatus.CreateAttribute("statusExplanation");
            tStatusExplanation.Value = string.Empty;
            tExtractedStatus.Attributes.Append(tStatusExplanation);

            var attribute = _builtStatus.CreateAttribute("modelMatlTotalPart");
            attribute.Value = string.Empty;
            tExtractedStatus.Attributes.Append(attribute);

            attribute = _builtStatus.CreateAttribute("supportMatlTotalPart");
            attribute.Value = string.Empty;
            tExtractedStatus.Attributes.Append(attribute);

            attribute = _builtStatus.CreateAttribute("modelMatlRemainingPart");
            attribute.Value = string.Empty;
            tExtractedStatus.Attributes.Append(attribute);

            attribute = _builtStatus.CreateAttribute("supportMatlRemainingPart");
            attribute.Value = string.Empty;
            tExtractedStatus.Attributes.Append(attribute);

            attribute = _builtStatus.CreateAttribute("modelMatlRemainingSpool");
            attribute.Value = string.Empty;
            tExtractedStatus.Attributes.Append(attribute);

            attribute = _builtStatus.CreateAttribute("supportMatlRemainingSpool");
            attribute.Value = string.Empty;
            tExtractedStatus.Attributes.Append(attribute);

            attribute = _builtStatus.CreateAttribute("currentJobName");
            attribute.Value = string.Empty;
            tExtractedStatus.Attributes.Append(attribute);


            attribute = _builtStatus.CreateAttribute("currentJobOwner");
            attribute.Value = string.Empty;
            tExtractedStatus.Attributes.Append(attribute);

            attribute = _builtStatus.CreateAttribute("currentJobStartTime");
            // DateTime.MinValue formatted with the round-trip "o" specifier is the placeholder for
            // a time that is not known.
            attribute.Value = DateTime.MinValue.ToString("o");
            tExtractedStatus.Attributes.Append(attribute);

            attribute = _builtStatus.CreateAttribute("startTimeRaw");
            attribute.Value = DateTime.MinValue.ToString("o");
            tExtractedStatus.Attributes.Append(attribute);

            attribute = _builtStatus.CreateAttribute("currentJobEndTime");
            attribute.Value = DateTime.MinValue.ToString("o");
            tExtractedStatus.Attributes.Append(attribute);

            attribute = _builtStatus.CreateAttribute("currentJobSubmitTime");
            attribute.Value = DateTime.MinValue.ToString("o");
            tExtractedStatus.Attributes.Append(attribute);


            // Appended as the last child of the root element, where BuildExtractedStatus finds it
            // with /Status/ExtractedStatus; that path matches only when the root is named Status.
            _builtStatus.DocumentElement.AppendChild(tExtractedStatus);
        }



        public XmlDocument BuildExtractedStatus(string currentModeler, string currentModelerIP)
        {
            try
            {
                
                // The later queries start with "/", so they are absolute and run from the document
                // root whatever node they are called on. A missing General element makes the
                // modelerStatus read throw and ends the build in the catch.
                var xnList = _builtStatus.SelectSingleNode("Status");
                var xmlGeneral = (XmlElement)xnList.SelectSingleNode("/Status/General");
                var xmlPartDesc = (XmlElement)xnList.SelectSingleNode("/Status/CurrentJob/PartDescription");
                var xmlQueueInfo = (XmlElement)xnList.SelectSingleNode("/Status/CurrentJob/QueueInformation");
                var xmlJobInfo = (XmlElement)xnList.SelectSingleNode("/Status/CurrentJob/JobInformation");
                var xmlJobMaterials = xnList.SelectNodes("/Status/CurrentJob/PartDescription/JobMaterial");
                var xmlPartQueue = _builtStatus.SelectNodes("/Status/Queue/QueuedPart");

               
                XmlAttribute attr = null;

                //default modeler status
                var strModState = xmlGeneral.Attributes["modelerStatus"].Value;

               var materialUse = new List<XmlMaterialInfo>();

               if (xmlPartDesc != null && !string.Equals(xmlPartDesc.Attributes["partName"].Value, ""))
               {
                 // Each JobMaterial and its Material child are parsed with int.Parse and
                 // invariant-culture double.Parse, so a missing or malformed value throws and
                 // stops the rest of the build.
                 for (var materialIndex = 0; materialIndex < xmlJobMaterials.Count; materialIndex++)
                 {
                  var xmlMat = (XmlElement)xmlJobMaterials.Item(materialIndex);
                  var matType = (XmlElement)xmlMat.SelectSingleNode("Material");
                  var xMaterial = new XmlMaterialInfo()
                  {
                   MaterialName = matType.Attributes["materialName"].Value,
                   MaterialID = int.Parse(matType.Attributes["materialID"].Value),
                   VolRemaining = double.Parse(xmlMat.Attributes["remainingForJob"].Value, CultureInfo.InvariantCulture),
                   Status = "currentJob",
                   Nozzle = xmlMat.Attributes["extruderHotEndName"].Value,
                   Index = materialIndex
                  };
                  materialUse.Add(xMaterial);
                 }
               }

                //Status but no job return Pending for display
                if (strModState.Equals("Idle"))
                {
                    // An Idle modeler with no current part but at least one queued part is
                    // reported as "Pending Start", so this branch sets that state only when the
                    // queue is non-empty.
                    if ((xmlPartDesc == null) || string.Equals(xmlPartDesc.Attributes["partName"].Value, ""))
                    {
                        if (xmlPartQueue.Count > 0)
                        {
                            strModState = "Pending Start";
                        }
                    }
                }

                //
                //Build Extracted Status Node
                //

                var xmlExtracted = (XmlElement)xnList.SelectSingleNode("/Status/ExtractedStatus");
                xmlExtracted.SetAttribute("currentModeler", currentModeler);
                xmlExtracted.SetAttribute("currentModelerIP", currentModelerIP);
                xmlExtracted.SetAttribute("modelerState", strModState);

                // For a pending start, the first queued part's PartDescription stands in for the
                // current one, so partName, estimate and queue index below describe that queued
                // part.
                if (strModState.Equals("Pending Start"))
                    xmlPartDesc = (XmlElement) xmlPartQueue[0].SelectSingleNode("PartDescription");
                if (xmlPartDesc != null)
                {
                    xmlExtracted.SetAttribute("partName", xmlPartDesc.Attributes["partName"].Value);
                }

                var strTotalTime = string.Empty;
                int iEstTotalTime = 0;
                //No estimate unless a job is loaded
                if ((xmlPartDesc != null) && !string.Equals(xmlPartDesc.Attributes["cmbGUID"].Value, ""))
                {
                    // Read only when a cmbGUID is present. The estimate is parsed as a plain
                    // integer, and a failed parse leaves it 0, which skips the percentage step
                    // below.
                    Int32.TryParse(xmlPartDesc.Attributes["estimatedBuildTime"].Value, out iEstTotalTime);
                }

                var strPercentComplete = string.Empty;
                int iTimeElapsed = 0;
                int iPercentComplete = 0;
                //Don't setup elapsed time fields unless building
                if ((xmlJobInfo != null) && !string.Equals(xmlJobInfo.Attributes["startTime"].Value, "0"))
                {
                    // Elapsed time is read only when startTime is not the text "0"; otherwise it
                    // stays 0 and no elapsed text is written.
                    iTimeElapsed = StatusFileUtility.ParseTimeDurationToInt(xmlJobInfo.Attributes["elapsedBuildTime"].Value);
                }

                //Cant compute with error conditions
                if (iEstTotalTime > 0)
                {
                    var elapsedFraction = (float) iTimeElapsed/(float) iEstTotalTime;
                    if (elapsedFraction < 0)
                        elapsedFraction = 0;
                    else if (elapsedFraction > 1)
                        elapsedFraction = 1;

                    // Percentage is elapsed over estimate, truncated and clamped to 0..100: 1800
                    // elapsed of a 7200 estimate gives 25, and 9000 of 7200 gives 100.
                    iPercentComplete = (int) (100.0*(iTimeElapsed)/(iEstTotalTime));
                    if (iPercentComplete < 0)
                        iPercentComplete = 0;
                    else if (iPercentComplete > 100)
                        iPercentComplete = 100;
                }

                // Remaining starts as the whole estimate; PartDone and Cooldown force 100% and 0
                // remaining whatever the elapsed value is.
                var iTimeRemain = iEstTotalTime;
                if (strModState.Equals("PartDone") || strModState.Equals("Cooldown"))
                {
                    iPercentComplete = 100;
                    iTimeRemain = 0;
                }
                else if (strModState.Equals("PendingStart"))
                {
                    iPercentComplete = 0;
                }

                strPercentComplete = "";
                // With 1800 elapsed at 25%, the text is the hour-minute form of 1800 followed by "
                // (25%)"; zero elapsed leaves the attribute empty.
                if (iTimeElapsed != 0)
                    strPercentComplete = String.Format("{0} ({1}%)",
                        StatusFileUtility.ComputeHourMinString(iTimeElapsed), iPercentComplete);

                xmlExtracted.SetAttribute("jobElapsedTime", strPercentComplete);

                var strRemain = "";
                attr = _builtStatus.CreateAttribute("timeRemaining");
                if ((xmlJobInfo != null) && (xmlPartDesc != null) && (iTimeElapsed > 0))
                {
                    // Remaining is estimate minus elapsed, floored at 0, so 7200 - 1800 gives
                    // 5400. An estimate of 0 skips the subtraction and stays 0.
                    if(iTimeRemain > 0)
                        iTimeRemain = iTimeRemain - iTimeElapsed;
                    if (iTimeRemain < 0)
                        iTimeRemain = 0;
                    strRemain = StatusFileUtility.ComputeHourMinString(iTimeRemain);
                }
                else if (strModState.Equals("Pending Start") || strModState.Equals("PendingStart"))
                {
                    // A pending start has no elapsed time, so the full estimate is shown; both
                    // spellings of the state are matched here.
                    strRemain = StatusFileUtility.ComputeHourMinString(iEstTotalTime);
                }
                // Appending an attribute whose name is already present replaces the existing one,
                // and SetAttribute then writes the value.
                xmlExtracted.Attributes.Append(attr);
                xmlExtracted.SetAttribute("timeRemaining", strRemain);


                attr = _builtStatus.CreateAttribute("layer");
                // Layer progress is filled only for states StatusFileUtility.isBuildingState
                // accepts; other states get an empty value.
                if (StatusFileUtility.isBuildingState(strModState))
                {
                    //Job Loaded
                    var iLayer = 0;
                    var iLayerTotal = 0;
                    if (xmlJobInfo != null)
                        Int32.TryParse(xmlJobInfo.Attributes["layer"].Value, out iLayer);
                    if (xmlPartDesc != null)
                        Int32.TryParse(xmlPartDesc.Attributes["totalLayers"].Value, out iLayerTotal);
                    //Protect subtracty beyond total layers
                    if (iLayer > iLayerTotal)
                        iLayer = iLayerTotal;
                    if (iLayerTotal <= 0)
                        iLayerTotal = 1;
                    var iLayerPercent = (int)(100.0 * iLayer / (float)iLayerTotal);
                    attr.Value = string.Format("{0} of {1}  ({2}%)", iLayer, iLayerTotal, iLayerPercent);
                }

                else
                {
                    attr.Value = "";
                }
                xmlExtracted.Attributes.Append(attr);


                xmlExtracted.SetAttribute("controllerCMBVersion", xmlGeneral.Attributes["compatibleCMBVersion"].Value);
                xmlExtracted.SetAttribute("controllerVersion", xmlGeneral.Attributes["controllerVersion"].Value);

                var queueIndexValue = "0";
                // The adjustment is 1 when a named current part exists and the state is not
                // "Pending Start", and 0 otherwise, so a part borrowed from the queue above gives
                // 0.
                if ((xmlPartDesc != null) && !string.Equals(xmlPartDesc.Attributes["partName"].Value, "") &&
                     !strModState.Equals("Pending Start")
                     )
                {
                    queueIndexValue = "1";
                }
                xmlExtracted.Attributes.Append(attr);
                xmlExtracted.SetAttribute("queueIndexAdjust", queueIndexValue);

                // Remaining and Total Build Volume
                xmlExtracted.SetAttribute("explanationType", "INFO:");
                xmlExtracted.SetAttribute("statusExplanation", "");

                // Defaults kept when there is no named part: material strings "0.0", spool
                // remainders 0 and the MinValue job times.
                var strModelMatlTotal = "0.0";
                var strSupportMatlTotal = "0.0";
                var strSupportMatlRemain = "0.0";
                var dModelMatlRemain = 0.0;
                var dSupportMatlRemain = 0.0;
                var currentJobName = string.Empty;
                var currentJobOwner = string.Empty;
                var currentJobStartTime = DateTime.MinValue.ToString("o");
                var startTimeRaw = DateTime.MinValue.ToString("o");
                var currentJobEndTime = DateTime.MinValue.ToString("o");
                var currentJobSubmitTime = DateTime.MinValue.ToString("o");
                if ((xmlPartDesc != null) && (xmlPartDesc.Attributes["partName"].Value.Length > 0))
                {
                    var sep = new[] { ',' };
                    // volumes and nozzles are comma lists whose entry 0 is model and entry 1 is
                    // support; a list with fewer than two entries throws and ends the build.
                    var volumesArr = xmlPartDesc.Attributes["volumes"].Value.Split(sep);
                    var nozzlesArr = xmlPartDesc.Attributes["nozzles"].Value.Split(sep);

                    var strModelRequest = volumesArr[0];
                    strSupportMatlTotal = volumesArr[1];
                    var nozzleModelRequest = nozzlesArr[0];
                    var nozzleSupportRequest = nozzlesArr[1];

                    // The first JobMaterial is taken as model and its next sibling as support,
                    // with each one's first child read as its Material element. Model total and
                    // model remaining both come from the first one's remainingForJob, while
                    // support total comes from volumes.
                    var info = (XmlElement) xmlPartDesc.SelectSingleNode("JobMaterial");
                    var dataInfo = (XmlElement) (info.FirstChild);
                    var strModelId = dataInfo.Attributes["materialID"].Value;
                    strModelMatlTotal = info.Attributes["remainingForJob"].Value;

                    var infoTwo = (XmlElement) info.NextSibling;
                    var dataInfoTwo = (XmlElement) (infoTwo.FirstChild);
                    var strSupId = dataInfoTwo.Attributes["materialID"].Value;
                    strSupportMatlRemain = infoTwo.Attributes["remainingForJob"].Value;

                    // Spool remainders are not computed on this path, so modelMatlRemainingSpool
                    // and supportMatlRemainingSpool are written as "0".
                    dModelMatlRemain = 0.0;
                    dSupportMatlRemain = 0.0;
                    // QueueInformation and JobInformation are read only when present; a pending
                    // start has no current job, so the defaults are kept.
                    if (xmlQueueInfo != null)
                    {
                        currentJobName = xmlQueueInfo.Attributes["jobName"].Value;
                        currentJobOwner = xmlQueueInfo.Attributes["owner"].Value;
                        currentJobSubmitTime = xmlQueueInfo.Attributes["submitTime"].Value;
                    }
                    if (xmlJobInfo != null)
                    {
                        currentJobStartTime = xmlJobInfo.Attributes["startTime"].Value;
                        startTimeRaw = xmlJobInfo.Attributes["startTime"].Value;
                        currentJobEndTime = xmlJobInfo.Attributes["endTime"].Value;
                    }

                }

                //Now Add Extracted Status Node
                xmlExtracted.SetAttribute("modelMatlTotalPart", strModelMatlTotal);
                xmlExtracted.SetAttribute("supportMatlTotalPart", strSupportMatlTotal);

                xmlExtracted.SetAttribute("modelMatlRemainingPart", strModelMatlTotal);
                xmlExtracted.SetAttribute("supportMatlRemainingPart", strSupportMatlRemain);

                xmlExtracted.SetAttribute("modelMatlRemainingSpool", dModelMatlRemain.ToString(CultureInfo.InvariantCulture));
                xmlExtracted.SetAttribute("supportMatlRemainingSpool", dSupportMatlRemain.ToString(CultureInfo.InvariantCulture));

                xmlExtracted.SetAttribute("currentJobName", currentJobName);
                xmlExtracted.SetAttribute("currentJobOwner", currentJobOwner);
                xmlExtracted.SetAttribute("currentJobStartTime", currentJobStartTime);
                xmlExtracted.SetAttribute("startTimeRaw", startTimeRaw);
                xmlExtracted.SetAttribute("currentJobEndTime", currentJobEndTime);
                xmlExtracted.SetAttribute("currentJobSubmitTime", currentJobSubmitTime);


                // The element is already under the root, so AppendChild moves it to the end of the
                // root's children rather than adding a second copy.
                _builtStatus.DocumentElement.AppendChild(xmlExtracted);

            }
            catch (Exception e)
            {
                // Errors are only traced; the caller still receives the document, with whichever
                // attributes were written before the failure.
                Trace.WriteLine(string.Format("MSNEW: Exception reading XML status file: [{0}]", e.ToString()));
            }
            return _builtStatus;
        }
    }
}
