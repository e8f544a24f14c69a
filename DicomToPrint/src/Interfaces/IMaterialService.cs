using System.Collections.Generic;
using DicomToPrint.Models;

namespace DicomToPrint.Interfaces
{
    /// <summary>
    /// Screen-facing boundary for platform material profiles.
    /// </summary>
    public interface IMaterialService
    {
        IReadOnlyList<MaterialProfile> GetMaterialsForPlatform(PrinterPlatform platform);

        /// <summary>
        /// Returns the default material for the given platform.
        /// </summary>
        MaterialProfile GetDefaultMaterial(PrinterPlatform platform);
    }
}
