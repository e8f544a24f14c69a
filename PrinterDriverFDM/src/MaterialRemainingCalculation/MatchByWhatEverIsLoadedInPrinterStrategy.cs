using System.Collections.Generic;
using System.Linq;
using PrinterService;

namespace PrinterDriverFDM.MaterialRemainingCalculation
{
    public class MatchByWhatEverIsLoadedInPrinterStrategy : IPrinterMaterialAndJobMaterialMatchingStrategy
    {
        public Dictionary<JobMaterial, List<PrinterMaterial>> FindMatchingPrinterMaterialsForJobMaterials(List<JobMaterial> jobMaterials, List<PrinterMaterial> printerMaterials, bool isMultiExtruder, bool isDistributedPrintMode = false)
        {
            var jobMaterialsAndMatches = new Dictionary<JobMaterial, List<PrinterMaterial>>();
            var unmatchedActivePrinterMaterials = printerMaterials.FindAll(printerMaterial => printerMaterial.Material.Active);
            if (isMultiExtruder)
            {
                // for F900, extruders that do not have a material loaded or material distribution is off
                // are unset and have no profile values saved. This would lead to an active material with all empty values
                unmatchedActivePrinterMaterials = printerMaterials.FindAll(printerMaterial => printerMaterial.Material.DisplayName != "");
            }
            var unmatchedJobMaterials = new List<JobMaterial>();
            jobMaterials.ForEach((jobMaterial) =>
            {
                var matchingPrinterMaterials = unmatchedActivePrinterMaterials.FindAll(printerMaterial => jobMaterial.BaseName != null && printerMaterial.Material.BaseName != null && jobMaterial.BaseName == printerMaterial.Material.BaseName).ToList();
                if (matchingPrinterMaterials.Count > 0)
                {
                    jobMaterialsAndMatches.Add(jobMaterial, matchingPrinterMaterials);
                    unmatchedActivePrinterMaterials.RemoveAll(printerMaterial => matchingPrinterMaterials.Contains(printerMaterial));
                }
                else
                {
                    jobMaterialsAndMatches.Add(jobMaterial, null);
                    unmatchedJobMaterials.Add(jobMaterial);
                }
            });

            // if we just have one job material and one printer material left, lets fall back to the ASM guessing logic. SBIII-7450
            if (unmatchedJobMaterials.Count() == 1 && unmatchedActivePrinterMaterials.Count() == 1)
            {
                jobMaterialsAndMatches[unmatchedJobMaterials.First()] = new List<PrinterMaterial>(new PrinterMaterial[] { unmatchedActivePrinterMaterials.First() });
            }

            return jobMaterialsAndMatches;
        }
    }
}
