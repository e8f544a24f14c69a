/*
 * Maps each job material to a list of printer materials, given the multi-extruder and distributed
 * print mode flags.
 */
using PrinterService;
using System.Collections.Generic;

namespace PrinterService
{
    public interface IPrinterMaterialAndJobMaterialMatchingStrategy
    {
        Dictionary<JobMaterial, List<PrinterMaterial>> FindMatchingPrinterMaterialsForJobMaterials(List<JobMaterial> jobMaterials,
           List<PrinterMaterial> printerMaterials, bool isMultiExtruder, bool isDistributedPrintMode = false);
    }
}
