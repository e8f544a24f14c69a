/*
 * Renders one job's trace data as a multi-line, human-readable report, one labelled line per group
 * of fields: job and owner names, timing, completion status, pack list, version, temperatures,
 * material serial and lot numbers, and spool volumes. Its single method only reads JobInfo fields
 * and assigns none of them. The extruder count, held as a string, chooses between a flat material
 * block and per-nozzle sections. The bay count, also a string, decides how many bay sections
 * follow.
 */
using System;
using System.Collections.Concurrent;
using System.Text;

namespace ModelServerTypes
{
    public partial class MSTrace
    {
        #region JobInfo class
        public partial class JobInfo
        {
            /// <summary>
            /// Builds the report in a StringBuilder, ending most groups with AppendLine so each
            /// appears on its own line, and returns the whole text. Nothing is cached, so every
            /// call rebuilds the report from the current field values.
            /// </summary>
            public string JobInfoAsFormattedString()
            {
                StringBuilder outputStr = new StringBuilder();

                outputStr.AppendFormat("Job (orig): {0}; (stored): {1}; id: {2}", _nameOrig, _nameStored, _id);
                outputStr.AppendLine();
                outputStr.AppendFormat("Owner (orig): {0}; (stored): {1}", _ownerOrig, _ownerStored);
                outputStr.AppendLine();
                outputStr.AppendFormat("start: {0}; startBuild: {1}; doneBuild: {2}; done: {3}", _startTime, _startBuildTime, _endBuildTime, _doneTime);
                outputStr.AppendLine();
                outputStr.AppendFormat("status: {0}; duration actual: {1}; estimate: {2}", _completionStatus, _durationActual, _durationEstimate);
                outputStr.AppendLine();
                // The flat material, tip and slice-height block appears only when the extruder
                // count equals _strZero. Any other value, including one that does not parse as a
                // number, produces the nozzle sections further down instead, so exactly one of the
                // two views is printed.
                if (_numberOfExtruders == _strZero)
                {
                    outputStr.AppendFormat("model: {0}, tip: {1}; support: {2}, tip: {3}, slice height: {4}", _modelMaterial, _modelTip, _supportMaterial, _supportTip, _sliceHeight);
                    outputStr.AppendLine();
                    outputStr.AppendFormat("model actual: {0}, estimate: {1}; support actual: {2}, estimate: {3}", _modelMaterialActual, _modelMaterialEstimate, _supportMaterialActual, _supportMaterialEstimate);
                    outputStr.AppendLine();
                    outputStr.AppendFormat("model at start: {0}, finish: {1}; support start: {2}, finish: {3}", _modelMaterialAtStart, _modelMaterialAtFinish, _supportMaterialAtStart, _supportMaterialAtFinish);
                    outputStr.AppendLine();
                }

                outputStr.AppendFormat("Packlist orig: {0}; stored: {1}", _packListOrig, _packListStored);
                outputStr.AppendLine();

                outputStr.AppendFormat("NumPartsInPack: {0}", _numPartsInPack);
                outputStr.AppendLine();

                outputStr.AppendFormat("App version: {0}; comment: {1}", _versionBuild, _comment);
                outputStr.AppendLine();

                outputStr.AppendFormat("Temps - Model: {0}; Support: {1}; Env: {2}", _modelHeadTemp, _supportHeadTemp, _envTemp);
                outputStr.AppendLine();

                outputStr.AppendFormat("partMatlStatus1: {0}; partMatlStatus2: {1}", _partMatlStatus1, _partMatlStatus2);
                outputStr.AppendFormat("supportMatlStatus1: {0}; supportMatlStatus2: {1}", _supportMatlStatus1, _supportMatlStatus2);
                outputStr.AppendLine();

                outputStr.AppendFormat("partSNStartOrig: {0}; partSNDoneOrig: {1}; partLotStart:{2}, partLotDone: {3}",
                                       _partSerialBuildStartOrig, _partSerialBuildDoneOrig, _partLotBuildStart, _partLotBuildDone);
                outputStr.AppendLine();

                outputStr.AppendFormat("supportSNStartOrig: {0}; supportSNDoneOrig: {1}; supportLotStart:{2}, supportLotDone: {3}",
                                       _supportSerialBuildStartOrig, _supportSerialBuildDoneOrig, _supportLotBuildStart, _supportLotBuildDone);
                outputStr.AppendLine();

                outputStr.AppendFormat("partMaterialStart: {0}; partMaterialDone: {1}; supportMaterialStart: {2}; supportMaterialDone: {3}",
                                       _modelMaterialAtStart, _modelMaterialAtFinish, _supportMaterialAtStart, _supportMaterialAtFinish);
                outputStr.AppendLine();

                outputStr.AppendFormat("partSingleSpoolVolStart: {0}; _partSingleSpoolVolDone: {1}; _supportSingleSpoolVolStart: {2}; supportSingleSpoolVolDone: {3}",
                                       _partSingleSpoolVolumeStart, _partSingleSpoolVolumeDone, _supportSingleSpoolVolumeStart, _supportSingleSpoolVolumeDone);
                outputStr.AppendLine();


                // Nozzle 1 is always printed in this branch; nozzles 2, 3 and 4 need the count to
                // parse as an integer above 1, 2 and 3. Traced: "3" prints nozzles 1 to 3, "6"
                // still stops at nozzle 4, and an unparsable value prints nozzle 1 alone because
                // tryParse is false.
                if (_numberOfExtruders != _strZero) // Only available for Dorado
                {
                    outputStr.AppendLine();
                    outputStr.AppendFormat("Number of extruders:  {0}", _numberOfExtruders);
                    outputStr.AppendLine();
                    outputStr.AppendLine(_nozzle1.OutputString());
                    int numExtruders;
                    Boolean tryParse = Int32.TryParse(_numberOfExtruders, out numExtruders);
                    if (tryParse && numExtruders > 1)
                    {
                        outputStr.AppendLine(_nozzle2.OutputString());
                    }
                    if (tryParse && numExtruders > 2)
                    {
                        outputStr.AppendLine(_nozzle3.OutputString());
                    }
                    if (tryParse && numExtruders > 3)
                    {
                        outputStr.AppendLine(_nozzle4.OutputString());
                    }
                }


                // This blank line separates the preceding sections from the bay section and is
                // written even when no bay section follows.
                outputStr.AppendLine();
                // Bays follow the same rule as nozzles: bay A is printed whenever the count
                // differs from _strZero, then B, C and D for parsed counts above 1, 2 and 3. For
                // example, "2" prints A and B, and a non-numeric count prints A only.
                if (_numBays != _strZero) // Only available for Dorado
                {
                    outputStr.AppendFormat("Number of bays:  {0}", _numBays);
                    outputStr.AppendLine();
                    outputStr.AppendLine(_bayA.OutputString());
                    int numBays;
                    Boolean tryParse = Int32.TryParse(_numBays, out numBays);
                    if (tryParse && numBays > 1)
                    {
                        outputStr.AppendLine(_bayB.OutputString());
                    }
                    if (tryParse && numBays > 2)
                    {
                        outputStr.AppendLine(_bayC.OutputString());
                    }
                    if (tryParse && numBays > 3)
                    {
                        outputStr.AppendLine(_bayD.OutputString());
                    }
                }

                return outputStr.ToString();
            }
        }
        #endregion // JobInfo class
    } // MSTrace class
} // ModelServerTypes namespace
