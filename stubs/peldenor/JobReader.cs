// Stand-in for peldenor.dll's build-file readers: the info handle's fields and the layer, toolpath and move callbacks.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Telnedex.Cmb;
using Telnedex.Enumerations;
using Telnedex.Model;

namespace StandIn
{
    internal static class JobReader
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void LayerFn(int layer, IntPtr bbox, float sliceHeight);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void MoveFn(CmbMoveVersion moveVersion, int layer, double x, double y, double z, double area, double width, double height,
            CmbBeadMode mode, CmbFlowBoundary adjLeft, CmbFlowBoundary adjRight);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ToolpathFn(int tpIndx, short extruderId, short partIndx, float vol, float time, ToolpathPurposeType toolpathPurpose);

        /// <summary>
        /// The info handle's file, or an empty one when the file can't be read (err -1).
        /// </summary>
        public static JobFile Open(string path, GetCmbInfoResponse response, out int error)
        {
            try
            {
                var job = JobFile.Load(path);
                error = 0;
                response.diagnostic_info.Add(Generator.Success("Read " + job.Layers.Count + " layers"));
                return job;
            }
            catch (Exception e)
            {
                error = -1;
                response.diagnostic_info.Add(Generator.Failure(DiagnosticInfoErrorCategory.ERROR_CATEGORY_CMB, DiagnosticInfoStatusCode.CMB_INFO_FAILED, e.Message, path));
                return new JobFile();
            }
        }

        /// <summary>
        /// Per layer: the layer with its bounding box, then per region a toolpath and its roads; a
        /// road starts with a zero-area move. Model regions have an outer (surface) and an inner
        /// (interior) road.
        /// </summary>
        public static int ReadMoves(string path, IntPtr layerCallback, IntPtr moveCallback, IntPtr toolpathCallback)
        {
            JobFile job;
            try
            {
                job = JobFile.Load(path);
            }
            catch (Exception)
            {
                return -1;
            }
            var bbox = Marshal.AllocHGlobal(6 * sizeof(double));
            try
            {
                var toolpath = 0;
                for (var i = 0; i < job.Layers.Count; i++)
                {
                    var layer = job.Layers[i];
                    var points = layer.Regions.SelectMany(r => r.Outline).ToList();
                    var box = points.Count == 0 ? new double[6] : new[]
                    {
                        points.Min(p => p[0]), points.Min(p => p[1]), layer.Z - layer.Thickness,
                        points.Max(p => p[0]), points.Max(p => p[1]), layer.Z
                    };
                    Marshal.Copy(box, 0, bbox, 6);
                    Native.Call(layerCallback, typeof(LayerFn), i, bbox, (float)layer.Thickness);
                    foreach (var region in layer.Regions)
                    {
                        var purpose = job.TowerType != 0 ? ToolpathPurposeType.tower
                            : region.Extruder == JobFile.Model ? ToolpathPurposeType.cadBody : ToolpathPurposeType.disposableSupport;
                        Native.Call(toolpathCallback, typeof(ToolpathFn), toolpath++, (short)region.Extruder, (short)0,
                            (float)(Outline.Area(region.Outline) * layer.Thickness), (float)(2 * Outline.Length(region.Outline)), purpose);
                        if (region.Extruder == JobFile.Model)
                        {
                            Road(moveCallback, i, layer, job.BeadWidth, region.Outline, CmbBeadMode.beadSurface);
                            Road(moveCallback, i, layer, job.BeadWidth, Outline.Inset(region.Outline, job.BeadWidth), CmbBeadMode.beadInterior);
                        }
                        else
                        {
                            Road(moveCallback, i, layer, job.BeadWidth, region.Outline, CmbBeadMode.beadCustomSupport);
                        }
                    }
                }
            }
            finally
            {
                Marshal.FreeHGlobal(bbox);
            }
            return job.Layers.Count;
        }

        private static void Road(IntPtr moveCallback, int layerIndex, JobFile.Layer layer, double width, System.Collections.Generic.IList<double[]> outline, CmbBeadMode mode)
        {
            for (var j = 0; j <= outline.Count; j++)
            {
                var p = outline[j % outline.Count];
                Native.Call(moveCallback, typeof(MoveFn), (CmbMoveVersion)0, layerIndex, p[0], p[1], layer.Z,
                    j == 0 ? 0.0 : width * layer.Thickness, width, layer.Thickness, mode, (CmbFlowBoundary)0, (CmbFlowBoundary)0);
            }
        }
    }
}
