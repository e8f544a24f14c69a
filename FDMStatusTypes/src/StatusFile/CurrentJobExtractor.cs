using System;
using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.Utility;

namespace FDMStatusTypes.StatusFile
{
    public class CurrentJobExtractor
    {
        /// <summary>
        /// Uses a status item and the status dataset to create a JobItem for the CurrentJob class.
        /// </summary>
        /// <param name="psi"></param>
        /// <param name="dataSet"></param>
        public static void updateStatusItem(PrinterStatusItem psi, IStatusDataSet dataSet)
        {
            // takes rows from the row of the dataset and populates the currentJob item(of type JobItem) of PrinterStatusItem
            IStatusRow currentJobRow = dataSet.GetRow("MachineStatusCurrentJob");
            if (currentJobRow != null)
            {
                // takes item out of the row and gets a string value on it.
                if (currentJobRow.HasColumn("jobName") && !string.IsNullOrEmpty(currentJobRow.GetStringValue("jobName")))
                {
                    // sets the new jobname to the CurrentJob variables.
                    string newJobName = currentJobRow.GetStringValue("jobName");
                    string newJobId = currentJobRow.GetStringValue("jobid");

                    // sets the date to be today or if it exists the submittime from the currentjobrow.
                    DateTime dateReceived = (DateTime)psi.PrinterSystemTime;
                    // if it has a value, use it. Otherwise use the current computer date.
                    DateTime dateSubmitted = (currentJobRow.GetDateTimeValue("submitTime") != null)
                        ? new DateTime(currentJobRow.GetDateTimeValue("submitTime").Value.Ticks,
                            DateTimeKind.Local)
                        : DateTime.Now;

                    // A build time that is missing or cannot be parsed is stored as 0 minutes.
                    int buildTimeEstimated = (currentJobRow.GetTimeInMinValue("estimatedBuildTime")
                        .HasValue)
                        ? currentJobRow.GetTimeInMinValue("estimatedBuildTime").Value
                        : 0;


                    // sets amount of material each status item uses.
                    double modelMaterialRequired = currentJobRow.GetDoubleValue("partTotalMatl");
                    double supportMaterialRequired = currentJobRow.GetDoubleValue("supportTotalMatl");
                    string modelMaterialType = currentJobRow.GetStringValue("partMatlName");
                    string supportMaterialType = currentJobRow.GetStringValue("supportMatlName");

                    // gets the name of the tips and fixes anomalies by calling on a utility function to get the name of the support tips for particular printers. 
                    string modelTipName = currentJobRow.GetStringValue("partTip");
                    // The support tip name is adjusted for the support material and the printer's
                    // Gender type, not taken directly from the row.
                    string supportTipName = StatusFileUtility.FixSupportTipName(
                        currentJobRow.GetStringValue("supportTip"),
                        supportMaterialType, psi.Printer.Gender.Type);

                    // gets the sliceHeight in the current job row as a double.
                    double sliceHeight = currentJobRow.GetDoubleValue("sliceHeight");

                    // gets the confidential status of this row.
                    string confidential = currentJobRow.GetStringValue("confidential");
                    // takes the confidential value from the current job. 
                    // if what the current job returns for confidential is not null or empty,
                    // its numeric value is assigned to the bool variable isConf.
                    // Otherwise, it stays false.
                    bool isConf = false;
                    if (!string.IsNullOrEmpty(confidential))
                    {
                        // confidential must be an integer string; any non-zero value means true,
                        // and a non-numeric value throws here instead of defaulting.
                        isConf = Convert.ToBoolean(Convert.ToInt32(confidential));
                    }

                    // creates  psi.CurrentJob, which is of type(or returns) JobItem.
                    psi.CurrentJob = new JobItem(
                        newJobName, newJobId, dateReceived, dateSubmitted,
                        buildTimeEstimated, modelMaterialRequired, supportMaterialRequired,
                        modelTipName, supportTipName, modelMaterialType, supportMaterialType,
                        sliceHeight, isConf
                        );
                    
                    // set owner, packlist,comment, total layers and if we have a bounding box, extract references to it.

                    if (currentJobRow.HasColumn("owner"))
                    {
                        psi.CurrentJob.Owner = currentJobRow.GetStringValue("owner");
                    }
                    if (currentJobRow.HasColumn("pack"))
                    {
                        psi.CurrentJob.PackList = currentJobRow.GetStringValue("pack");
                    }
                    if (currentJobRow.HasColumn("comment"))
                    {
                        psi.CurrentJob.Comment = currentJobRow.GetStringValue("comment");
                    }
                    if (currentJobRow.HasColumn("totalLayers"))
                    {
                        psi.CurrentJob.TotalLayers = currentJobRow.GetIntValue("totalLayers");
                    }
                    if (currentJobRow.HasColumn("producer"))
                    {
                        psi.CurrentJob.WrittenBy = currentJobRow.GetStringValue("producer");
                    }
                    // Only the partMinX column is checked; if the other bound columns are missing,
                    // they read as 0.
                    if (currentJobRow.HasColumn("partMinX"))
                    {
                        psi.CurrentJob.MinX = currentJobRow.GetDoubleValue("partMinX");
                        psi.CurrentJob.MinY = currentJobRow.GetDoubleValue("partMinY");
                        psi.CurrentJob.MinZ = currentJobRow.GetDoubleValue("partMinZ");
                        psi.CurrentJob.MaxX = currentJobRow.GetDoubleValue("partMaxX");
                        psi.CurrentJob.MaxY = currentJobRow.GetDoubleValue("partMaxY");
                        psi.CurrentJob.MaxZ = currentJobRow.GetDoubleValue("partMaxZ");
                    }

                    // Sets the incomplete dates to be the dates set from currentjobrow info.
                    
                    // start time for currentjob.
                    DateTime? startTime = currentJobRow.GetDateTimeValue("startTime");
                    if (startTime != null)
                    {
                        // A start time is kept only if it falls in this calendar year or the
                        // previous one, which screens out placeholder or unset clock values.
                        if (DateTime.Now.Year == startTime.Value.Year ||
                            DateTime.Now.Year - startTime.Value.Year == 1)
                        {
                            DateTime dt = new DateTime(startTime.Value.Ticks, DateTimeKind.Local);
                            psi.CurrentJob.StartDateTime = dt;
                        }
                    }
                    
                    // completion time for a job that succeeded or was aborted by the user.
                    if (currentJobRow.HasColumn("endTime") && currentJobRow.HasColumn("completionStatus"))
                    {
                        // An end time is recorded only for successful or user-aborted jobs; both
                        // spellings of the abort status are accepted.
                        if (currentJobRow.GetStringValue("completionStatus") == "Success"
                            || currentJobRow.GetStringValue("completionStatus") == "User abort"
                            || currentJobRow.GetStringValue("completionStatus") == "User Abort")
                        {
                            DateTime? endTime = currentJobRow.GetDateTimeValue("endTime");
                            if (endTime != null)
                            {
                                if (endTime.Value.Year == DateTime.Now.Year ||
                                    DateTime.Now.Year - endTime.Value.Year == 1)
                                {
                                    var dt = new DateTime(endTime.Value.Ticks, DateTimeKind.Local);
                                    psi.CurrentJob.CompletionDateTime = dt;
                                }
                            }
                        }
                    }
                    if (currentJobRow.HasColumn("completionStatus"))
                    {
                        psi.CurrentJob.CompletionStatus = currentJobRow.GetStringValue("completionStatus");
                    }


                    // sets the build time.
                    if (currentJobRow.HasColumn("buildTime"))
                    {
                        int? buildingTimeElapsed =
                            currentJobRow.GetTimeInMinValue("buildTime");
                        // A build time column that is present but cannot be parsed resets the
                        // elapsed time to 0 instead of leaving it unset.
                        if (buildingTimeElapsed.HasValue)
                        {
                            psi.CurrentJob.ElapsedBuildTimeMins = buildingTimeElapsed.Value;
                        }
                        else
                        {
                            psi.CurrentJob.ElapsedBuildTimeMins = 0;
                        }
                    }

                    // sets the material consumed.
                    if (currentJobRow.HasColumn("partConsumed"))
                    {
                        psi.CurrentJob.ModelMaterialConsumed =
                            currentJobRow.GetDoubleValue("partConsumed");
                    }
                    if (currentJobRow.HasColumn("supportConsumed"))
                    {
                        psi.CurrentJob.SupportMaterialConsumed =
                            currentJobRow.GetDoubleValue("supportConsumed");
                    }

                    // sets the current layer.
                    if (currentJobRow.HasColumn("currentLayer"))
                    {
                        psi.CurrentJob.CurrentLayer =
                            currentJobRow.GetIntValue("currentLayer");
                    }

                    // sets the job warnings.
                    StatusFileUtility.SetJobWarnings(psi.CurrentJob, psi,
                        psi.CurrentJob.ModelMaterialRemaining, psi.CurrentJob.SupportMaterialRemaining);
                }
            }
        }
    }
}
