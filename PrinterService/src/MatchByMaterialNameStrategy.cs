/*
 * Pairs each job material with the loaded printer materials whose BaseName is equal to its own. In
 * the normal mode every job material becomes a key, with its matches (active ones first) or null
 * as the value. In distributed print mode, materials are paired by list position instead, and only
 * position pairs whose names agree are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;

namespace PrinterService
{
    public class MatchByMaterialNameStrategy : IPrinterMaterialAndJobMaterialMatchingStrategy
    {
        private readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public Dictionary<JobMaterial, List<PrinterMaterial>> FindMatchingPrinterMaterialsForJobMaterials(List<JobMaterial> jobMaterials, 
            List<PrinterMaterial> printerMaterials, bool isMultiExtruder, bool isDistributedPrintMode = false)
        {
            // Distributed mode has its own positional rules and skips the name-based search below.
            if (isDistributedPrintMode)
            {
                return FindSHSMatchingPrinterMaterialsForJobMaterials(jobMaterials, printerMaterials);
            }

            Dictionary<JobMaterial, List<PrinterMaterial>> jobMaterialsAndMatches = new Dictionary<JobMaterial, List<PrinterMaterial>>();

            // Sort printer materials descending by active state
            // This helps to properly match job material in cases of same name materials where one was active and other by replacing. 
            List<PrinterMaterial> printerMaterialsWithActiveFirst = new List<PrinterMaterial>(printerMaterials);
            // Booleans order false before true, so comparing b to a puts active materials first.
            // Matches are listed in that order, and SubtractMaterialUsage draws from the first
            // match first.
            printerMaterialsWithActiveFirst.Sort((a, b) => b.Material.Active.CompareTo(a.Material.Active));

            jobMaterials.ForEach(jobMaterial =>
            {
                // Both names must be non-null, so a job material with no Name and no BaseName
                // never matches.
                List<PrinterMaterial> matchingPrinterMaterials = printerMaterialsWithActiveFirst.FindAll(printerMaterial =>
                    jobMaterial.BaseName != null && printerMaterial.Material.BaseName != null &&
                    jobMaterial.BaseName == printerMaterial.Material.BaseName)
                    .ToList();

                if (matchingPrinterMaterials.Count > 0)
                {
                    // Keys are JobMaterial references, since JobMaterial does not override Equals.
                    // The same instance appearing twice in jobMaterials makes Dictionary.Add
                    // throw.
                    jobMaterialsAndMatches.Add(jobMaterial, matchingPrinterMaterials);

                    // Remove the matched printer materials from the consideration list just to make sure no artifacts from previous matches aren't taken into account
                    // This isn't expected though to happen ever, but is here for good measure
                    printerMaterialsWithActiveFirst.RemoveAll(printerMaterial => matchingPrinterMaterials.Contains(printerMaterial));
                }
                else
                {
                    // A null value rather than an empty list marks a job material with no match,
                    // so callers must check for null.
                    jobMaterialsAndMatches.Add(jobMaterial, null);
                }
            });

            return jobMaterialsAndMatches;
        }

        private Dictionary<JobMaterial, List<PrinterMaterial>> FindSHSMatchingPrinterMaterialsForJobMaterials(List<JobMaterial> jobMaterials, List<PrinterMaterial> printerMaterials)
        {
            var jobMaterialsAndMatches = new Dictionary<JobMaterial, List<PrinterMaterial>>();

            // When there are more job materials than printer materials, an empty dictionary is
            // returned. Every job material is then treated as unmatched.
            if (jobMaterials.Count > printerMaterials.Count)
            {
                Logger.Error("FindSHSMatchingPrinterMaterialsForJobMaterials: Number of estimated materials is larger then number of cartridges.");
                return jobMaterialsAndMatches;
            }

            // Job material i is compared only with printer material i. Example: job [A, B] and
            // printers [A, C, B] pairs A with A, which matches, and B with C, which does not, so B
            // is left out of the result entirely. Extra printer materials beyond the job count are
            // ignored.
            for (int i = 0; i < jobMaterials.Count; i++)
            {
                JobMaterial jobMaterial = jobMaterials[i];
                PrinterMaterial printerMaterial = printerMaterials[i];

                if (jobMaterial.BaseName != null && printerMaterial.Material.BaseName != null && jobMaterial.BaseName == printerMaterial.Material.BaseName)
                {
                    jobMaterialsAndMatches.Add(jobMaterial, new List<PrinterMaterial>() { printerMaterial });
                }
            }

            return jobMaterialsAndMatches;
        }
    }
}
