// Stand-in for the native colour transformation engine (TransformationManagerWrapper): it holds
// no colour profiles, so profiled colours pass unchanged and CMYK comes from the plain RGB formula.
using System;
using System.Collections.Generic;
using System.Linq;
using PJService.Data;
using PJService.Data.ColorTransformations;

namespace Common.Transformations
{
    public static class TransformationManagerWrapper
    {
        public static RGBAColor GetRGBAtoRGBAProfiledColor(string trayTransformationId, string colorPickerTransformationId, int printerTypeId, RGBAColor color)
        {
            return RGBAColor.Create(color.Red, color.Green, color.Blue, color.Alpha);
        }

        /// <summary>Transforms count RGB triples of rgbBytes in place.</summary>
        public static void GetRGBAtoRGBAProfiledColor(string trayTransformationId, string transformationId, string inputColorProfileFileName, int count, byte[] rgbBytes)
        {
            if (rgbBytes.Length < count * 3)
            {
                throw new ArgumentException("Fewer RGB values than the count given");
            }
        }

        /// <summary>
        /// One 16-bit value per material channel, in the order cyan, magenta, yellow, black; other
        /// channels get none of the colour.
        /// </summary>
        public static IEnumerable<ushort> GetRGBAtoCMYKColor(string trayTransformationId, string colorPickerTransformationId, int numberOfMaterials,
            bool useBlueNoiseDithering, string inputColorProfileFileName, RGBAColor color)
        {
            double r = color.Red / 255.0, g = color.Green / 255.0, b = color.Blue / 255.0;
            double k = 1 - Math.Max(r, Math.Max(g, b));
            double[] cmyk = k >= 1 ? new[] { 0, 0, 0, 1.0 } : new[] { (1 - r - k) / (1 - k), (1 - g - k) / (1 - k), (1 - b - k) / (1 - k), k };
            return Enumerable.Range(0, numberOfMaterials).Select(i => i < cmyk.Length ? (ushort)Math.Round(cmyk[i] * ushort.MaxValue) : (ushort)0).ToList();
        }

        /// <summary>The given defaults, each as one transformation over the tray's resins.</summary>
        public static TransformationsBundle GetAllAvailableTransformations(IEnumerable<int> resinIds, string colorPickerTransformationId,
            string textureTransformationId, string transparencyTransformationId, int machineId)
        {
            var bundle = new TransformationsBundle
            {
                DefaultTransformationUniqueIdForColorPicker = colorPickerTransformationId,
                DefaultTransformationUniqueIdForTexture = textureTransformationId,
                DefaultTransformationUniqueIdForTransparency = transparencyTransformationId
            };
            foreach (var id in new[] { colorPickerTransformationId, textureTransformationId, transparencyTransformationId }.Where(id => !string.IsNullOrEmpty(id)).Distinct())
            {
                bundle.Transformation.Add(new Transformation { TransformationId = id, Name = id, ResinIds = resinIds.ToList() });
            }
            return bundle;
        }

        public static bool IsColorProfilingEnabled(string transformationId, IEnumerable<int> resinIds)
        {
            return !string.IsNullOrEmpty(transformationId) && resinIds.Any();
        }
    }
}
