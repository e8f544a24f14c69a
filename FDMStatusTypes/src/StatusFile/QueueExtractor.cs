using System;
using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.Utility;

namespace FDMStatusTypes.StatusFile
{
    public class QueueExtractor
    {
        
        /// <summary>
        /// populates a list of some queue items into the psi for queueing.
        /// </summary>
        /// <param name="psi"></param>
        /// <param name="dataSet"></param>
        public static void updateStatusItem(PrinterStatusItem psi, IStatusDataSet dataSet)
        {
            IStatusRow currentJobRow = dataSet.GetRow("MachineStatusCurrentJob");
            IStatusRowIndexedCollection queueItems = dataSet.GetList("QueueItem");

            // go over each item, assuming there's something, and assign some values
            // to a job item and then add it to the Printer status item.
            
            if (queueItems != null)
            {
                for (int i = 0; i < queueItems.Count; i++)
                {
                    var queueItemRow = queueItems.GetRow(i);
                    // Invalid rows are skipped, but i still advances, so QueueIndex keeps the
                    // row's position and can leave gaps.
                    if (!IsValidQueueItem(queueItemRow))
                    {
                        continue;
                    }

                    // because it's valid, we start by casting strings to the name and id of the queueItemRow:
                    string newJobName = queueItemRow.GetStringValue("jobName");
                    string newJobId = queueItemRow.GetStringValue("jobid");

                    // setup received and submitted date like in CurrentJobExtractor
                    DateTime dateReceived = (DateTime)psi.PrinterSystemTime;
                    DateTime dateSubmitted = (queueItemRow.GetDateTimeValue("submitTime") != null)
                        ? new DateTime(queueItemRow.GetDateTimeValue("submitTime").Value.Ticks,
                            DateTimeKind.Local)
                        : DateTime.Now;
                    
                    // gets the estimated build time.
                    int buildTimeEstimated = (queueItemRow.GetTimeInMinValue("estimatedBuildTime")
                        .HasValue)
                        ? queueItemRow.GetTimeInMinValue("estimatedBuildTime").Value
                        : 0;

                    // gets the material required
                    double modelMaterialRequired = queueItemRow.GetDoubleValue("partTotalMatl");
                    double supportMaterialRequired = queueItemRow.GetDoubleValue("supportTotalMatl");
                    string modelMaterialType = queueItemRow.GetStringValue("partMatlName");
                    string supportMaterialType = queueItemRow.GetStringValue("supportMatlName");

                    // gets the tips and applies any fixes that need to be applied to them.
                    string modelTipName = queueItemRow.GetStringValue("partTip");
                    string supportTipName = StatusFileUtility.FixSupportTipName(
                        queueItemRow.GetStringValue("supportTip"),
                        supportMaterialType, psi.Printer.Gender.Type);

                    // sets the slice height.
                    // confidential stays false if its value is empty.
                    double sliceHeight = queueItemRow.GetDoubleValue("sliceHeight");
                    string confidential = queueItemRow.GetStringValue("confidential");
                    bool isConf = false;
                    if (!string.IsNullOrEmpty(confidential))
                    {
                        isConf = Convert.ToBoolean(Convert.ToInt32(confidential));
                    }

                    // creates a JobItem(returned by JobItem) with all the above properties.
                    JobItem jobItem = new JobItem(
                        newJobName, newJobId, dateReceived, dateSubmitted,
                        buildTimeEstimated, modelMaterialRequired, supportMaterialRequired,
                        modelTipName, supportTipName, modelMaterialType, supportMaterialType,
                        sliceHeight, isConf
                    );
                    
                    // adds this jobitem to the psi queue and sets the queueindex of this
                    // jobitem to the loop index
                    psi.Queue.Add(jobItem);
                    // QueueIndex is 1-based; for example, row 0 gets index 1.
                    jobItem.QueueIndex = (short)(i + 1);

                    // sets the owner and the packlist for this item.
                    jobItem.Owner = queueItemRow.GetStringValue("owner");
                    jobItem.PackList = queueItemRow.GetStringValue("pack");

                    SetQueuedJobWarnings(jobItem, psi);
                }
            }
        }
        
        // if argument jobitemrow HAS a row and it has  a jobname which also is not null or empty, 
        // the following two pieces also determine whether queueitem is valid:
        //  * column "jobid" of argument row is not "0" OR number of layers in totallayers column of this row is
        //  * not 0
        // in other words, queueitem is ONLY INVALID:
        // 1. if the row is empty or the job name is empty, 
        // or ALSO if jobid is equal to 0 and the total number of layers in the row is 0
        
        private static bool IsValidQueueItem(IStatusRow queueItemRow)
        {
            
            // queueitem is not valid if row is empty, or if the row's "jobName" item doesn't exist or is empty
            // queueItem is not valid if "jobid" column is 0 AND the total number of layers is equal to zero.
            if (queueItemRow == null)
            {
                return false;
            }
            if (!queueItemRow.HasColumn("jobName") || string.IsNullOrEmpty(queueItemRow.GetStringValue("jobName")))
            {
                return false;
            }
            // jobid is compared as text, so "00" does not count as zero here.
            if ((queueItemRow.GetStringValue("jobid") == "0") 
                && (queueItemRow.GetIntValue("totalLayers") == 0))
            {
                return false;
            }
            return true;
        }

        // Takes an input argument jobitem of type JobItem and an object of type PrinterStatusItem
        // sets queued job warnings.
        
        private static void SetQueuedJobWarnings(JobItem jobItem, PrinterStatusItem psi)
        {
            // Queue item warnings
            double modelMaterialRequiredForJobItem =
                CalculateTotalMaterialRequired(jobItem, psi, true);
            double supportMaterialRequiredForJobItem =
                CalculateTotalMaterialRequired(jobItem, psi, false);
            
            // This determines whether the model material and support material for jobitem
            // raise any warnings
            StatusFileUtility.SetJobWarnings(jobItem, psi,
                modelMaterialRequiredForJobItem, supportMaterialRequiredForJobItem);
           
        }

        // helper method. Takes JobItem(not necessarily the CurrentJob), a PrinterStatusItem instance,
        // and a bool value that indicates whether model material (true) or support material (false) is counted.
        private static double CalculateTotalMaterialRequired(JobItem jobItem, PrinterStatusItem psi, bool isModel)
        {
            // find out how much material would be required to run the jobItem together with the jobs
            // before it in psi:
            double materialRequired = 0;
            
            // if psi has a currentJob(different from jobItem), add its remaining material:
            // if isModel, materialRequired += psi.CurrentJob.ModelMaterialRemaining, else
            // materialRequired += psi.CurrentJob.SupportMaterialRemaining.
            if (psi.CurrentJob != null && psi.CurrentJob.JobId != jobItem.JobId)
            {
                materialRequired = materialRequired
                                   + (isModel ? psi.CurrentJob.ModelMaterialRemaining
                                          : psi.CurrentJob.SupportMaterialRemaining); 
            }

            // go through every jobItem in psi.Queue
            // if isModel, then materialRequired += that jobItem's ModelMaterialRemaining
            // otherwise materialRequired += that jobItem's SupportMaterialRemaining
            // then, if that jobItem's Id matches, the total so far is returned.
            foreach (JobItem queuedJobItem in psi.Queue)
            {
                materialRequired += isModel
                    ? queuedJobItem.ModelMaterialRemaining
                    : queuedJobItem.SupportMaterialRemaining;

                // Matching is by JobId, so duplicate ids stop at the first match. If nothing
                // matches, the whole queue total is returned.
                if (queuedJobItem.JobId == jobItem.JobId)
                {
                    return materialRequired;
                }
            }

            return materialRequired;
        }
    }
}
