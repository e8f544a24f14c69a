/*
 * Describes, per printer bay, how much material is loaded now, how much will be left after a job,
 * and whether it runs out. JobMaterialEstimateInfo gathers these rows. AddMaterial builds a row
 * from a loaded material plus the amounts worked out by the caller.
 */
using System.Collections.Generic;

namespace PrinterService
{
    public class JobMaterialEstimate
    {
        public uint Bay { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string DisplayUnit { get; set; }

        public MaterialColor Color { get; set; }

        public MaterialDimensionType Dimension { get; set; }

        public double CurrentAmount { get; set; }

        public double RemainingAfterCompletionAmount { get; set; }

        public double OriginalAmount { get; set; }

        public bool WillMaterialDeplete { get; set; }

        public bool MaterialPresent { get; set; }
    }

    public class JobMaterialEstimateInfo
    {
        public List<JobMaterialEstimate> MaterialEstimates { get; set; }

        public JobMaterialEstimateInfo()
        {
            MaterialEstimates = new List<JobMaterialEstimate>();
        }

        /// <summary>
        /// Stores the caller's list itself, so rows added later through AddMaterial also show up in
        /// that list.
        /// </summary>
        public JobMaterialEstimateInfo(List<JobMaterialEstimate> materialEstimates)
        {
            MaterialEstimates = materialEstimates;
        }

        /// <summary>
        /// Bay, names, color, dimension, unit and original amount come from the loaded material,
        /// while the current, after-completion and depletion values come from the arguments.
        /// </summary>
        public void AddMaterial(LoadedMaterial printerMaterial, double amountBeforeStart, double amountAfterCompletion, bool willMaterialDeplete)
        {
            // MaterialPresent is false only when the loaded material's Name is exactly the empty
            // string.
            MaterialEstimates.Add(new JobMaterialEstimate()
            {
                Bay = printerMaterial.Bay,
                Name = printerMaterial.Name,
                DisplayName = printerMaterial.DisplayName,
                Color = printerMaterial.Color,
                Dimension = printerMaterial.Dimension,
                CurrentAmount = amountBeforeStart,
                OriginalAmount = printerMaterial.OriginalAmount,
                RemainingAfterCompletionAmount = amountAfterCompletion,
                WillMaterialDeplete = willMaterialDeplete,
                MaterialPresent = printerMaterial.Name != "",
                DisplayUnit = printerMaterial.DisplayUnit
            });
        }
    }
}
