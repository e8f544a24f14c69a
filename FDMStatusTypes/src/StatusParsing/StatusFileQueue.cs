/*
 * Fills in projected values for each job waiting in the printer queue: how much model and support
 * material the spool will still hold after that job, and when the job is expected to finish.
 * Material use is totalled across the jobs in queue order, so each job sees the spool already
 * drawn down by the jobs ahead of it. Timing starts from the current job's start, elapsed and
 * remaining time, then adds each queued job's estimated build time in turn. Any exception stops
 * the loop and is handed back through populateError with a ParsingError status, and jobs already
 * processed keep their new values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FDMStatusTypes.StatusParsing;
using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.Transformations;

namespace FDMStatusTypes.StatusParsing
{
   /// <summary>
   /// Queue section of a parsed status file, held as a list of per-job objects that PopulateQueue
   /// updates in place.
   /// </summary>
   public class StatusFileQueue : StatusFileListObject
   {
       /// <summary>
       /// Passes ContextType.Queue as this object's type and ContextType.Job for its elements;
       /// ContextTypeExtensions maps these to the XML names Queue and QueueItem.
       /// </summary>
       public StatusFileQueue(NamedContext body, IContentParserFactory parserFactory)
           : base(ContextType.Queue, body, parserFactory, ContextType.Job)
       {
       }

       /// <summary>
       /// Elements must be in queue order, because both the spool estimates and the completion
       /// times are running totals over earlier jobs.
       /// </summary>
       public StsFileStatus PopulateQueue(StatusFileObject generalObj, 
                                          StatusFileExtracted extractedObj, 
                                          StatusFileObject currentjobObj,
                                          ref Exception populateError)
       {
           //Get current job model/support matl numbers, and subtract from each job to get job specific updated#

            StsFileStatus status = StsFileStatus.Success;

            try
            {
                double currentModelConsumed = 0;
                double currentSupportConsumed = 0;
                double modelSpoolRemaining = extractedObj.DoubleValueByName("modelMatlRemainingSpool");
                double supportSpoolRemaining = extractedObj.DoubleValueByName("supportMatlRemainingSpool");
                int secondsFromJobOneToStart = 0;

                int serverTime = generalObj.IntValueByName("serverTime");

                //MCS9-32304
                for (int i=0; i < Elements.Length; i++)   //queue is a list object
                {
                    var queuedJob = Elements[i];

                    double partTotal = queuedJob.DoubleValueByName("partTotalMatl");
                    double partConsumed = queuedJob.DoubleValueByName("partConsumed");
                    // A job that has already used more than its total gives zero, not a negative
                    // amount, so it cannot add material back to the running total.
                    var partRemain = Math.Max(partTotal - partConsumed, 0);

                    double supportTotal = queuedJob.DoubleValueByName("supportTotalMatl");
                    double supportConsumed = queuedJob.DoubleValueByName("supportConsumed");
                    var supportRemain = Math.Max(supportTotal - supportConsumed, 0);

                    // The spool is reduced by everything the earlier jobs need plus this job's
                    // remainder, floored at zero; e.g. spool 100 with remainders 30, 50, 40 gives
                    // 70, then 20, then 0 for the third job.
                    double newModelRemainingSpool = Math.Max(modelSpoolRemaining - currentModelConsumed - partRemain, 0);
                    currentModelConsumed += partRemain;

                    // Invariant culture keeps the decimal separator as a dot whatever the host
                    // locale is.
                    queuedJob.Set("remainingPart", newModelRemainingSpool.ToString(CultureInfo.InvariantCulture));

                    double newSupportRemainingSpool = Math.Max(supportSpoolRemaining - currentSupportConsumed - supportRemain, 0);
                    currentSupportConsumed += supportRemain;

                    queuedJob.Set("remainingSupport", newSupportRemainingSpool.ToString(CultureInfo.InvariantCulture));

                    int estimatedBuildTime = queuedJob.IntValueByName("estimatedBuildTime");

                    int currentjobStartTime = extractedObj.IntValueByName("startTimeRaw");

                    // Zero marks that no job has been timed yet; the clamp below keeps the value
                    // off zero, so only the first queued job takes this branch.
                    if (secondsFromJobOneToStart == 0) //if first job in the Queue
                    {
                        int currentjobTimeRemaining = extractedObj.IntValueByName("timeRemaining");

                        if (currentjobTimeRemaining > 0)
                        {
                            // Elapsed time of the current job plus its remaining time; e.g.
                            // serverTime 1000, start 400 and 300 seconds remaining give 900.
                            secondsFromJobOneToStart = serverTime - currentjobStartTime + currentjobTimeRemaining;
                        }
                        else
                        {
                            secondsFromJobOneToStart = serverTime - currentjobStartTime;
                        }
                        
                        // Clamping to one keeps a finished or clock-skewed current job from
                        // leaving the zero marker in place.
                        if (secondsFromJobOneToStart < 1)
                        {
                            secondsFromJobOneToStart = 1;
                        }

                        // The first queued job starts when the current job ends and then needs
                        // its own estimated build time.
                        secondsFromJobOneToStart = secondsFromJobOneToStart + estimatedBuildTime;
                    }
                    else
                    {
                        // Each later job starts when the one before it ends, so its build time is
                        // added to the running total.
                        secondsFromJobOneToStart = secondsFromJobOneToStart + estimatedBuildTime;
                    }
                    
                    // The offset is measured from the current job's start; continuing the example,
                    // a 600 second build gives 400 + 1500 = 1900.
                    int completetime = currentjobStartTime + secondsFromJobOneToStart;

                    queuedJob.Set("completetime", completetime.ToString(CultureInfo.InvariantCulture));
                }
            }
            catch (Exception ex)
            {
                // Returned instead of rethrown, so the caller decides how to report the failure.
                status = StsFileStatus.ParsingError;
                populateError = ex;
            }

            return status;
        }
   }
}
