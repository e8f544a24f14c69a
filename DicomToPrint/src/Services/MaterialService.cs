/*
 * Answers material queries from the constant material catalogue: the materials a platform
 * supports, sorted by display name, and that platform's default material, looked up by name.
 */
using DicomToPrint.Interfaces;
using DicomToPrint.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DicomToPrint.Services
{
    public class MaterialService : IMaterialService
    {
        /// <summary>
        /// ToList returns a new list on each call, which is empty when no material supports the
        /// platform.
        /// </summary>
        public IReadOnlyList<MaterialProfile> GetMaterialsForPlatform(PrinterPlatform platform)
        {
            return DicomToPrintConsts.AllMaterials
                .Where(m => m.SupportedPlatforms.Contains(platform))
                .OrderBy(m => m.DisplayName)
                .ToList();
        }

        public MaterialProfile GetDefaultMaterial(PrinterPlatform platform)
        {
            if (!DicomToPrintConsts.DefaultMaterials.TryGetValue(platform, out var defaultMaterialName))
            {
                throw new KeyNotFoundException($"No default material defined for platform {platform}");
            }

            // SingleOrDefault throws InvalidOperationException if two materials share the default
            // name; zero matches yield null, which leads to the explicit throw below.
            var material = DicomToPrintConsts.AllMaterials.SingleOrDefault(item => item.Name == defaultMaterialName);
            if (material == null)
            {
                throw new InvalidOperationException($"Default DICOM material '{defaultMaterialName}' was not found.");
            }

            return material;
        }
    }
}
