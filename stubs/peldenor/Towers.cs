// Stand-in for peldenor.dll's purge and sacrificial towers: layer material flags, tower build files and extruder lists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Telnedex.Model;

namespace StandIn
{
    internal static class Towers
    {
        /// <summary>Sides of the square tower, by tower type (1 purge, 2 sacrificial).</summary>
        private static readonly double[] TowerSide = { 0.5, 0.5, 0.75 };
        /// <summary>The multi-extruder tower's footprint.</summary>
        private const double MultiTowerX = 4, MultiTowerY = 1.925;

        /// <summary>Two flags per layer: model material present, support material present.</summary>
        private static int[] _flags = new int[0];
        private static double[] _heights = new double[0];

        public static void InitMaterials(int maxLayers)
        {
            _flags = new int[Math.Max(0, maxLayers) * 2];
        }

        public static void InitHeights(int maxLayers)
        {
            _heights = new double[Math.Max(0, maxLayers)];
        }

        public static IntPtr GetFlags(int maxLayers)
        {
            var flags = new int[Math.Max(0, maxLayers) * 2];
            Array.Copy(_flags, flags, Math.Min(flags.Length, _flags.Length));
            return Native.Alloc(flags);
        }

        public static void SetFlags(IntPtr flags, int maxLayers)
        {
            _flags = new int[Math.Max(0, maxLayers) * 2];
            Marshal.Copy(flags, _flags, 0, _flags.Length);
        }

        /// <summary>
        /// Flags the materials of each layer and returns the top layer where they change (every
        /// layer for a full-height tower), with the first two layer heights.
        /// </summary>
        public static int FindTopMaterialChange(string path, IntPtr change, IntPtr zFirst, IntPtr zSecond, IntPtr zShrink,
            IntPtr beadArea, bool fullHeight, int maxLayers)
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
            var layers = Math.Min(job.Layers.Count, maxLayers);
            for (var i = 0; i < layers && 2 * i + 1 < _flags.Length; i++)
            {
                _flags[2 * i] = job.Layers[i].Regions.Any(r => r.Extruder == JobFile.Model) ? 1 : 0;
                _flags[2 * i + 1] = job.Layers[i].Regions.Any(r => r.Extruder == JobFile.Support) ? 1 : 0;
                if (i < _heights.Length)
                {
                    _heights[i] = job.Layers[i].Z;
                }
            }
            Native.WriteInt(change, fullHeight ? layers - 1 : Math.Min(job.TopMaterialChangeLayer(), layers - 1));
            Native.WriteDouble(zFirst, job.Layers.Count > 0 ? job.Layers[0].Z : 0);
            Native.WriteDouble(zSecond, job.Layers.Count > 1 ? job.Layers[1].Z : 0);
            Native.WriteDouble(zShrink, job.Shrink[2]);
            Native.WriteDouble(beadArea, job.BeadWidth * job.SliceHeight);
            return 0;
        }

        public static string TowerName(int towerType, string suffix)
        {
            return (towerType == 1 ? "purge_" : "sacrificial_") + suffix + ".cmb";
        }

        /// <summary>
        /// A square tower of numLayers layers on the template's header: model material on every
        /// layer, support where the parts had support, on every layer if asked, and on the first
        /// layers given.
        /// </summary>
        public static int MakeTower(string templatePath, string towerPath, int numLayers, double sliceHeight, double zFirst, double zSecond,
            int towerType, int numSupportFirstLayers, bool supportOnEveryLayer, GeneratePurgePartResponse response)
        {
            try
            {
                var template = JobFile.Load(templatePath);
                var tower = template.CopyHeader();
                tower.TowerType = towerType;
                tower.Guid = Guid.NewGuid().ToString();
                tower.Comment = "Tower for " + Path.GetFileName(templatePath);
                var half = TowerSide[Math.Max(0, Math.Min(towerType, TowerSide.Length - 1))] / 2;
                for (var i = 0; i < numLayers; i++)
                {
                    var z = i == 0 && zFirst > 0 ? zFirst : i == 1 && zSecond > 0 ? zSecond : (tower.Layers.Count > 0 ? tower.Layers[i - 1].Z : 0) + sliceHeight;
                    var layer = new JobFile.Layer { Z = z, Thickness = sliceHeight };
                    layer.Regions.Add(new JobFile.Region { Extruder = JobFile.Model, Outline = Outline.Rectangle(-half, -half, half, half) });
                    var partsHadSupport = 2 * i + 1 < _flags.Length && _flags[2 * i + 1] > 0;
                    if (partsHadSupport || supportOnEveryLayer || i < numSupportFirstLayers)
                    {
                        layer.Regions.Add(new JobFile.Region { Extruder = JobFile.Support, Outline = Outline.Rectangle(-half, -half, half, half) });
                    }
                    tower.Layers.Add(layer);
                }
                tower.Save(towerPath);
                response.diagnostic_info.Add(Generator.Success("Tower of " + numLayers + " layers"));
                return 0;
            }
            catch (Exception e)
            {
                response.diagnostic_info.Add(Generator.Failure(DiagnosticInfoErrorCategory.ERROR_CATEGORY_TOWER, DiagnosticInfoStatusCode.TOWER_UNABLE_CREATE_CMB, e.Message));
                return -1;
            }
        }

        /// <summary>
        /// The multi-extruder tower: each layer holds every extruder the files use on it, up to the
        /// last material change or, for a full tower, the top.
        /// </summary>
        public static int MakeMultiExtruderTower(string prmPath, string[] files, int towerHeightType, string towerPath, GeneratePurgePartResponse response)
        {
            try
            {
                var sliceHeight = new Prm(prmPath).Number("sliceHeight", 0);
                var jobs = files.Select(JobFile.Load).ToList();
                if (sliceHeight <= 0)
                {
                    sliceHeight = jobs[0].SliceHeight;
                }
                var layers = towerHeightType == 2 ? jobs.Max(j => j.Layers.Count) : jobs.Max(j => j.TopMaterialChangeLayer()) + 1;
                var tower = jobs[0].CopyHeader();
                tower.TowerType = 1;
                tower.Guid = Guid.NewGuid().ToString();
                tower.Comment = "Multi-extruder tower";
                for (var i = 0; i < layers; i++)
                {
                    var layer = new JobFile.Layer { Z = (i + 1) * sliceHeight, Thickness = sliceHeight };
                    var extruders = jobs.Where(j => i < j.Layers.Count).SelectMany(j => j.Layers[i].Regions.Select(r => r.Extruder)).Distinct().OrderBy(e => e);
                    var width = MultiTowerX / Math.Max(1, tower.Extruders.Count);
                    foreach (var extruder in extruders)
                    {
                        layer.Regions.Add(new JobFile.Region
                        {
                            Extruder = extruder,
                            Outline = Outline.Rectangle(-MultiTowerX / 2 + extruder * width, -MultiTowerY / 2, -MultiTowerX / 2 + (extruder + 1) * width, MultiTowerY / 2)
                        });
                    }
                    tower.Layers.Add(layer);
                }
                tower.Save(towerPath);
                response.diagnostic_info.Add(Generator.Success("Multi-extruder tower of " + layers + " layers"));
                return 0;
            }
            catch (Exception e)
            {
                response.diagnostic_info.Add(Generator.Failure(DiagnosticInfoErrorCategory.ERROR_CATEGORY_TOWER, DiagnosticInfoStatusCode.TOWER_UNABLE_CREATE_CMB, e.Message));
                return -1;
            }
        }

        /// <summary>
        /// The base of the multi-extruder tower as an STL box in millimetres, height rounded up to
        /// whole layers.
        /// </summary>
        public static int TowerBaseStl(string prmPath, double height, string outputPath)
        {
            try
            {
                var sliceHeight = new Prm(prmPath).Number("sliceHeight", 0);
                var top = sliceHeight > 0 ? Math.Ceiling(height / sliceHeight - 1e-9) * sliceHeight : height;
                if (top <= 0)
                {
                    return -1;
                }
                Mesh.WriteBinary(outputPath, Mesh.Box(new Point3(-MultiTowerX / 2 * 25.4, -MultiTowerY / 2 * 25.4, 0),
                    new Point3(MultiTowerX / 2 * 25.4, MultiTowerY / 2 * 25.4, top * 25.4)));
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// The distinct extruders (material and tip) of the files, as packed native records; the
        /// files are compatible when they share printer and slice height.
        /// </summary>
        public static int Extruders(string[] files, IntPtr compatible, IntPtr records)
        {
            List<JobFile> jobs;
            try
            {
                jobs = files.Select(JobFile.Load).ToList();
            }
            catch (Exception)
            {
                return -1;
            }
            Native.WriteBool(compatible, jobs.Select(j => j.MachineType).Distinct().Count() == 1 && jobs.Select(j => j.SliceHeight).Distinct().Count() == 1);
            var extruders = jobs.SelectMany(j => j.Extruders).GroupBy(e => e.Material + "\n" + e.Tip).Select(g => g.First()).ToList();
            const int size = 4 + 256 + 64 + 4 + 4;
            var block = new byte[Math.Max(1, extruders.Count) * size];
            for (var i = 0; i < extruders.Count; i++)
            {
                var offset = i * size;
                BitConverter.GetBytes(extruders[i].MaterialId).CopyTo(block, offset);
                Fixed(extruders[i].Material, 256).CopyTo(block, offset + 4);
                Fixed(extruders[i].Tip, 64).CopyTo(block, offset + 260);
                BitConverter.GetBytes(extruders[i].SliceHeight).CopyTo(block, offset + 324);
                BitConverter.GetBytes(extruders[i].TemperatureOffset).CopyTo(block, offset + 328);
            }
            Native.WritePtr(records, Native.Alloc(block));
            return extruders.Count;
        }

        private static byte[] Fixed(string text, int size)
        {
            var bytes = new byte[size];
            var encoded = Encoding.UTF8.GetBytes(text ?? "");
            Array.Copy(encoded, bytes, Math.Min(encoded.Length, size - 1));
            return bytes;
        }
    }
}
