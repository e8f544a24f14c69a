/*
 * Estimates how much of each loaded material will be left after a job. The constructor wraps every
 * loaded material with starting and remaining estimates. Calculate asks a matching strategy to
 * pair job materials with loaded ones, subtracts each job's outstanding usage across its matches
 * in order, then reports one row per loaded material plus placeholder rows for job materials with
 * no match. The wrappers and the loaded materials are changed in place, so each Calculate call
 * starts from the amounts the previous one left.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrinterService
{
    public class MaterialRemainingCalculator : IMaterialRemainingCalculator
    {
        private List<PrinterMaterial> printerMaterials;

        public MaterialRemainingCalculator(MaterialInfo materialInfo)
        {
            // Both estimates start at the loaded RemainingAmount, so before any Calculate call the
            // starting and remaining amounts are the same.
            printerMaterials = materialInfo.LoadedMaterials.ConvertAll(loadedMaterial => 
                new PrinterMaterial
                { 
                    Material = loadedMaterial, 
                    EstimatedRemainingAmount = loadedMaterial.RemainingAmount,
                    EstimatedStartingAmount = loadedMaterial.RemainingAmount
                });
        }

        public JobMaterialEstimateInfo Calculate(JobMaterialInfo jobMaterialInfo, bool isMultiExtruder = false)
        {
            return Calculate(jobMaterialInfo, new MatchByMaterialNameStrategy(), isMultiExtruder);
        }

        public JobMaterialEstimateInfo Calculate(JobMaterialInfo jobMaterialInfo, IPrinterMaterialAndJobMaterialMatchingStrategy materialMatchingStrategy, bool isMultiExtruder)
        {
            var materialMatches = materialMatchingStrategy.FindMatchingPrinterMaterialsForJobMaterials(jobMaterialInfo.JobMaterials, printerMaterials, isMultiExtruder,jobMaterialInfo.IsDistributedPrintMode);

            JobMaterialEstimateInfo estimateInfo = new JobMaterialEstimateInfo();
            List<JobMaterial> unmatchedJobMaterials = new List<JobMaterial>();

            // Takes a snapshot of the current remaining amount as this run's starting point before
            // anything is subtracted. Across calls, a second job's starting amount is the first
            // job's result.
            printerMaterials.ForEach(pm => pm.EstimatedStartingAmount = pm.EstimatedRemainingAmount);

            jobMaterialInfo.JobMaterials.ForEach(jobMaterial =>
            {                
                // A missing key, which distributed mode can produce, and a null or empty list are
                // both reported as unmatched.
                if (!materialMatches.ContainsKey(jobMaterial))
                {
                    unmatchedJobMaterials.Add(jobMaterial);
                    return;
                }

                List<PrinterMaterial> matchingPrinterMaterials = materialMatches[jobMaterial];
                if (matchingPrinterMaterials == null || !matchingPrinterMaterials.Any())
                {
                    unmatchedJobMaterials.Add(jobMaterial);
                    return;
                }

                SubtractMaterialUsage(jobMaterial, matchingPrinterMaterials);
            });

            // Every loaded material gets a row, whether or not any job material matched it.
            printerMaterials.ForEach(printerMaterial =>
            {
                estimateInfo.AddMaterial(printerMaterial.Material, printerMaterial.EstimatedStartingAmount, printerMaterial.EstimatedRemainingAmount, printerMaterial.MaterialDepleted);
            });

            // Placeholder rows have no bay, color or amounts and are flagged as not present.
            unmatchedJobMaterials.ForEach(jobMaterial =>
            {
                estimateInfo.MaterialEstimates.Add(new JobMaterialEstimate
                {
                    Name = jobMaterial.Name,
                    DisplayName = jobMaterial.DisplayName,
                    Dimension = jobMaterial.Dimension,
                    MaterialPresent = false
                });
            });

            return estimateInfo;
        }

        /// <summary>
        /// Outstanding need is estimated minus consumed, clamped at 0. It is taken from the matches
        /// in list order, and any overdraw carries on to the next match. Example: need 120 with
        /// matches holding 100 and 50. The first goes to -20, is clamped to 0 and passes 20 on. The
        /// second ends at 30 and nothing is depleted.
        /// </summary>
        private void SubtractMaterialUsage(JobMaterial jobMaterial, List<PrinterMaterial> matchingPrinterMaterials)
        {
            double jobRemainingAmount = Math.Max(jobMaterial.EstimatedAmount - jobMaterial.ConsumedAmount, 0);

            int index = 1;
            matchingPrinterMaterials.ForEach(printerMaterial =>
            {
                if (jobRemainingAmount > 0)
                {
                    printerMaterial.EstimatedRemainingAmount -= jobRemainingAmount;
                    // The loaded material's own RemainingAmount is reduced by the full carried
                    // amount with no clamping, so it can go negative even though the estimate is
                    // held at 0.
                    printerMaterial.Material.RemainingAmount -= jobRemainingAmount;

                    if (printerMaterial.EstimatedRemainingAmount < 0)
                    {
                        jobRemainingAmount = -1 * printerMaterial.EstimatedRemainingAmount;
                        printerMaterial.EstimatedRemainingAmount = 0;
                        // The flag is only set when this match is overdrawn, and it becomes true
                        // only when that match is the last one; an earlier overdrawn match has it
                        // set to false.
                        printerMaterial.MaterialDepleted = index == matchingPrinterMaterials.Count;
                    }
                    else
                    {
                        jobRemainingAmount = 0;
                    }
                }

                index++;
            });
        }
    }

    public class PrinterMaterial
    {
        public LoadedMaterial Material { get; set; }
        public double EstimatedStartingAmount { get; set; }
        public double EstimatedRemainingAmount { get; set; }
        public bool MaterialDepleted{ get; set; }
    }
}
