/*
 * Parses a modeler's status XML text, adjusts and augments its General, CurrentJob and Queue
 * sections, and then adds the summary node through StatusFileExtractedMulti. The constructor runs
 * UpdateStatus at once, so building happens on construction and any failure surfaces as an
 * exception from the constructor. GetStatus returns the resulting document, and Validate checks
 * that one exists. UpdateStatus rewrites an Idle modeler that has work into PendingStart,
 * classifies the explanation prefix, computes time and layer progress into JobInformation, and
 * tags queued jobs before extraction runs on the same document.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using FDMStatusTypes.StatusParsing.Utility;

// ReSharper disable ConditionIsAlwaysTrueOrFalse

namespace FDMStatusTypes.StatusParsing
{
    /// <summary>
    /// Thrown by Validate when no document with a root element has been built.
    /// </summary>
    public class StatusBuildingException : Exception
    {
        public StatusBuildingException(string message)
            : base(message)
        {
        }

        public StatusBuildingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class StatusFileMultiBuilder
    {
        private readonly string _statusFileName;
        private readonly string _currentModelerIP;
        private readonly string _currentModelerName;
        private readonly string _statusText;
        private XmlDocument _builtStatus;

        public StatusFileMultiBuilder(string statusFileName, string currentModelerIP, string currentModelerName,
                                        string statusText)
        {
            _statusFileName = statusFileName;
            _currentModelerName = currentModelerName;
            _currentModelerIP = currentModelerIP;
            _statusText = statusText;

            // Building runs here, so any parse or processing failure is thrown out of the
            // constructor.
            UpdateStatus(_statusFileName, _statusText, _currentModelerName, currentModelerIP);
        }

        public enum ExplanationType
        {
            Info,
            Warning,
            Error
        }

        public void UpdateStatus(string statusFileName, string statusText, string currentModeler,
                                  string currentModelerIP)
        {
            var readerSettings = new XmlReaderSettings();
            // A null resolver keeps the reader from fetching external DTDs or entities referenced
            // by the status text.
            readerSettings.XmlResolver = null;

            var statusXml = new XmlDocument();
            using (var reader = new StringReader(statusText))
            {
                // The status file name becomes the document's base URI, which
                // StatusFileReaderMulti later uses to read the document back.
                var data = XmlReader.Create(reader, readerSettings, statusFileName);
                // Load sits outside the try, so malformed XML escapes with its original exception
                // type rather than the wrapped form used below.
                statusXml.Load(data);
            }

            try
            {
                // Augmentation runs only when both Queue and CurrentJob exist; otherwise the
                // document goes straight to extraction unchanged.
                if (statusXml.SelectSingleNode("Status/Queue") != null &&
                     statusXml.SelectSingleNode("Status/CurrentJob") != null)
                {
                    var queuedJobs = statusXml.SelectSingleNode("Status/Queue").ChildNodes;
                    var modeStatus = statusXml.SelectSingleNode("Status/General").Attributes["modelerStatus"].Value;
                    var partName =
                        statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["partName"].Value;

                    //Status but no job set to pending start
                    if (modeStatus.Equals("Idle"))
                    {
                        // An Idle modeler with a current part name or any queued job is rewritten
                        // to PendingStart, both in the document and in the local state used below.
                        if (!partName.Equals("") || queuedJobs.Count > 0)
                        {
                            statusXml.SelectSingleNode("Status/General").Attributes["modelerStatus"].Value =
                                "PendingStart";
                            modeStatus = "PendingStart";
                            if (partName.Equals(""))
                            {
                                // Copies the first queued part into CurrentJob by position: child
                                // 1 must be the QueueInformation slot and child 2 the
                                // PartDescription slot. Each slot is replaced by a copy of the
                                // queued element, and a changed element
                                // order writes into the wrong child.
                                var currentJob = statusXml.SelectSingleNode("Status/CurrentJob");
                                currentJob.ReplaceChild(
                                    statusXml.SelectSingleNode("Status/Queue").FirstChild.SelectSingleNode("QueueInformation").CloneNode(true),
                                    currentJob.ChildNodes[1]);
                                currentJob.ReplaceChild(
                                    statusXml.SelectSingleNode("Status/Queue").FirstChild.SelectSingleNode("PartDescription").CloneNode(true),
                                    currentJob.ChildNodes[2]);
                            }
                        }
                    }


                    // Appending adds currentModeler to General, replacing any attribute of the
                    // same name.
                    var attribute = statusXml.CreateAttribute("currentModeler");
                    attribute.Value = currentModeler;
                    statusXml.SelectSingleNode("Status/General").Attributes.Append(attribute);

                    //recompute with modeler status change
                    partName = statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes["partName"].
                        Value;

                    //Parse out Status explanation type: Info, Warning, Error
                    var str = statusXml.SelectSingleNode("Status/General").Attributes["modelerExplanation"].Value;
                    // The text before the first colon sets the type only if that colon is at index
                    // 4 or later: "WARNING: low" gives Warning and "ERROR:x" gives Error. Any
                    // other prefix, or a colon earlier or missing, leaves Info.
                    var expType = ExplanationType.Info;
                    if (!str.Equals(""))
                    {
                        var iPos = str.IndexOf(':');
                        if (iPos >= 4)
                        {
                            string info = str.Substring(0, iPos);
                            if (info.Equals("WARNING"))
                                expType = ExplanationType.Warning;
                            if (info.Equals("ERROR"))
                                expType = ExplanationType.Error;
                            if (iPos + 1 < str.Length)
                                str = str.Substring(iPos + 1).Trim();
                            else
                                str = "";
                        }
                        else
                        {
                            str = "";
                        }
                    }
                    var attributeExpType = statusXml.CreateAttribute("explanationType");
                    attributeExpType.Value = expType.ToString();
                    statusXml.SelectSingleNode("Status/General").Attributes.Append(attributeExpType);

                    //Update elapsed time fields to app
                    var iEstTotalTime = -1;
                    int iTimeElapsed = 0;
                    int iPercentComplete = 0;

                    var strEstTotalTime = statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes
                        ["estimatedBuildTime"].Value;
                    var strElapsedTime = statusXml.SelectSingleNode("Status/CurrentJob/JobInformation").Attributes
                        ["elapsedBuildTime"].Value;
                    //Don't setup elapsed time fields unless building
                    if (StatusFileUtility.isBuildingState(modeStatus) &&
                         !(partName.Equals("")))
                    {
                        // The estimate is parsed as a TimeSpan; a malformed value throws, ending
                        // the update with a wrapped exception.
                        var time = TimeSpan.Parse(strEstTotalTime);
                        // TimeSpan.TotalSeconds includes hours and minutes, so
                        // "01:00:30" gives 3630.
                        var sec = (int)time.TotalSeconds;
                        int.TryParse(strElapsedTime, out iEstTotalTime);
                        // sec is the estimate in seconds, and iTimeElapsed becomes estimate minus
                        // elapsed, floored at 0, which is later written as timeRemaining. An
                        // estimate of "02:00:00" (7200) with elapsedBuildTime "1800" gives 5400
                        // remaining and 100*(7200-5400)/7200 = 25%.
                        iTimeElapsed = sec - iEstTotalTime;
                        if (iTimeElapsed < 0)
                            iTimeElapsed = 0;
                        if (sec > 0)
                            iPercentComplete = 100*(sec - iTimeElapsed)/(sec);
                        if (iPercentComplete < 0)
                            iPercentComplete = 0;
                        else if (iPercentComplete > 100)
                            iPercentComplete = 100;
                        // At 100% the remaining value is forced to 0.
                        if (iPercentComplete == 100)
                        {
                            //Fix a model glitch where time remaining briefly state non-zero when done
                            iTimeElapsed = 0;
                        }
                        // PartDone or CoolDown read as a finished build, with 0 remaining and
                        // 100%, unless the explanation was classified as Error.
                        if (modeStatus.Equals("PartDone") || modeStatus.Equals("CoolDown"))
                        {
                            //unless build had error (timeout), look like a successful build
                            if (!expType.Equals(ExplanationType.Error))
                            {
                                iTimeElapsed = 0;
                                iPercentComplete = 100;
                            }
                        }
                        else if (modeStatus.Equals("PendingStart"))
                        {
                            // A pending start shows the full estimate as remaining and 0%.
                            iTimeElapsed = sec;
                            iPercentComplete = 0;
                        }
                    }

                    if (iEstTotalTime > 0)
                        statusXml.SelectSingleNode("Status/CurrentJob/JobInformation").Attributes["elapsedTime"].Value
                            =
                            string.Format(
                                "{0} ({1}%)", StatusFileUtility.ComputeHourMinString(iEstTotalTime), iPercentComplete);
                    else
                        statusXml.SelectSingleNode("Status/CurrentJob/JobInformation").Attributes["elapsedTime"].Value =
                            "";

                    // timeRemaining receives the remaining seconds computed above as invariant
                    // integer text, or 0 when the building branch was skipped.
                    statusXml.SelectSingleNode("Status/CurrentJob/JobInformation").Attributes["timeRemaining"].Value =
                        iTimeElapsed.ToString(CultureInfo.InvariantCulture);

                    var attrTimePercentComplete = statusXml.CreateAttribute("jobProgress");
                    attrTimePercentComplete.Value = iPercentComplete.ToString();
                    statusXml.SelectSingleNode("Status/CurrentJob/JobInformation").Attributes.Append(
                        attrTimePercentComplete);


                    //Get total layers and layers and compute layer percent
                    var totalLayers =
                        Convert.ToInt32(statusXml.SelectSingleNode("Status/CurrentJob/PartDescription").Attributes
                            ["totalLayers"].Value);
                    var layerCount =
                        Convert.ToInt32(statusXml.SelectSingleNode("Status/CurrentJob/JobInformation").Attributes
                            ["layer"].Value);
                    var layerCmplProgress = "";

                    //Load the new percent complete field
                    if (StatusFileUtility.isBuildingState(modeStatus))
                    {
                        //Job Loaded
                        var percentLayersCmpl = 0;
                        // Integer percent, truncated: layer 50 of 200 gives "50 of 200   (25%)",
                        // and a total of 0 gives 0%. Outside building states layerProgress stays
                        // empty.
                        if (totalLayers != 0)
                            percentLayersCmpl = layerCount*100/totalLayers;
                        layerCmplProgress = string.Format("{0} of {1}   ({2}%)", layerCount, totalLayers,
                            percentLayersCmpl);
                    }

                    var attrTotalLayers = statusXml.CreateAttribute("totalLayers");
                    attrTotalLayers.Value = totalLayers.ToString();
                    statusXml.SelectSingleNode("Status/CurrentJob/JobInformation").Attributes.Append(
                        attrTotalLayers);

                    var attrLayerProgress = statusXml.CreateAttribute("layerProgress");
                    attrLayerProgress.Value = layerCmplProgress.ToString();
                    statusXml.SelectSingleNode("Status/CurrentJob/JobInformation").Attributes.Append(
                        attrLayerProgress);


                    int iMaterialBayCount = Convert.ToInt32(statusXml.SelectSingleNode("Status/General").Attributes["materialBayCount"].Value);

                    // For each MaterialBay and each child of Queue, adds "remainingMaterialBay"
                    // plus that bay's bayLocation with an empty value, and queueIndexAdjust, which
                    // is 1 when the current job has a part name. Re-appending the same name
                    // replaces the earlier attribute, so each job ends with one queueIndexAdjust.
                    var tests = statusXml.GetElementsByTagName("MaterialBay");
                    foreach (XmlNode materialTest in tests)
                    {
                        var strDisplayName = "";
                        foreach (XmlNode queuedJob in queuedJobs)
                        {
                            XmlAttribute attrModelerRemainingMat = statusXml.CreateAttribute("remainingMaterialBay" + materialTest.Attributes["bayLocation"].Value);
                            attrModelerRemainingMat.Value = strDisplayName;
                            queuedJob.Attributes.Append(attrModelerRemainingMat);

                            var queueIndexValue = "0";
                            if (!partName.Equals(""))
                            {
                                queueIndexValue = "1";
                            }
                            var queueIndexAdjust = statusXml.CreateAttribute("queueIndexAdjust");
                            queueIndexAdjust.Value = queueIndexValue;
                            queuedJob.Attributes.Append(queueIndexAdjust);

                        }
                    }
                    _builtStatus = statusXml;
                }

                _builtStatus = statusXml;

                try
                {
                    // Extraction works on the same document instance, and its result replaces
                    // _builtStatus.
                    var extracted = new StatusFileExtractedMulti(_builtStatus);
                    _builtStatus = extracted.BuildExtractedStatus(currentModeler, currentModelerIP);
                }
                catch (Exception e)
                {
                    // Both catch blocks rethrow a plain Exception whose message is the caught
                    // exception's full text, so a failure here arrives wrapped twice.
                    throw new Exception(e.ToString());
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString());
            }
        }

        public XmlDocument GetStatus()
        {
            return _builtStatus;
        }

        public void Validate()
        {
            // Passes when a document with a root element exists.
            if (_builtStatus != null && _builtStatus.DocumentElement != null) return;

            throw new StatusBuildingException("Status file has not been built/parsed");
        }
    }
}
