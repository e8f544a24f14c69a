// Stand-in for peldenor.dll's generation: slices an STL with the PRM's settings into layer outlines and writes the build file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Telnedex.Model;

namespace StandIn
{
    /// <summary>
    /// The PRM file: a JSON object whose plain values are the parameter settings.
    /// </summary>
    internal class Prm
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public Prm(string path)
        {
            foreach (var property in JObject.Parse(File.ReadAllText(path)).Properties())
            {
                if (property.Value is JValue value && value.Value != null)
                {
                    _values[property.Name] = Convert.ToString(value.Value, CultureInfo.InvariantCulture);
                }
            }
        }

        public string this[string key] => _values.TryGetValue(key, out var value) ? value : "";

        public double Number(string key, double fallback)
        {
            return double.TryParse(this[key], NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : fallback;
        }
    }

    internal static class Generator
    {
        public const int OperationSlice = 1;
        public const int OperationSupport = 2;
        public const int OperationToolpath = 4;
        public const int OperationCmb = 8;

        private const double MillimetresPerInch = 25.4;
        /// <summary>Height of the support base under the part.</summary>
        private const double BaseHeight = 0.02;
        /// <summary>How far the support base reaches beyond the part's footprint.</summary>
        private const double BaseMargin = 0.04;

        public static DiagnosticInfo Success(string description)
        {
            return new DiagnosticInfo
            {
                severity = DiagnosticInfoSeverity.SEVERITY_INFORMATION,
                error_category = DiagnosticInfoErrorCategory.ERROR_CATEGORY_NONE,
                status_code = DiagnosticInfoStatusCode.SUCCESS,
                status_description = description
            };
        }

        public static DiagnosticInfo Failure(DiagnosticInfoErrorCategory category, DiagnosticInfoStatusCode code, string description, string param = "")
        {
            return new DiagnosticInfo
            {
                severity = DiagnosticInfoSeverity.SEVERITY_ERROR,
                error_category = category,
                status_code = code,
                status_description = description,
                optional_param1 = param
            };
        }

        /// <summary>
        /// generate: the cmb operation writes jobPath/jobName.cmb; the slice, support and toolpath
        /// operations write the layer outlines to jobPath/jobName.json.
        /// </summary>
        public static int Generate(Application app, string user, string prmPath, int operation, string stlPath,
            string jobPath, string jobName, bool unitsMM, GenerateCmbResponse response)
        {
            var job = Slice(app, prmPath, stlPath, unitsMM, response.diagnostic_info);
            if (job == null)
            {
                return -1;
            }
            if (app.Interrupted)
            {
                response.diagnostic_info.Add(Failure(DiagnosticInfoErrorCategory.ERROR_CATEGORY_SLICE, DiagnosticInfoStatusCode.OPERATION_WAS_CANCELLED, "Generation interrupted"));
                return -2;
            }
            job.UserName = user ?? "";
            job.Comment = "Generated from " + Path.GetFileName(stlPath);
            Directory.CreateDirectory(jobPath);
            if ((operation & OperationCmb) != 0)
            {
                app.Progress(0, "Saving CMB file " + jobName + ".cmb");
                job.Save(Path.Combine(jobPath, jobName + ".cmb"));
                app.Progress(100, "Saving CMB file done");
            }
            else
            {
                File.WriteAllText(Path.Combine(jobPath, jobName + ".json"), JsonConvert.SerializeObject(job.Layers));
            }
            response.diagnostic_info.Add(Success("Generated " + job.Layers.Count + " layers"));
            return 0;
        }

        /// <summary>
        /// getSlices: operation 1 returns the sections, 2 also writes them to jobName.json and 4
        /// exports them gzipped to jobName.sgm.gz.
        /// </summary>
        public static int GetSlices(Application app, string prmPath, int[] operations, string stlPath,
            string jobPath, string jobName, bool unitsMM, GenerateSlicesResponse response)
        {
            var job = Slice(app, prmPath, stlPath, unitsMM, response.diagnostic_info);
            if (job == null || app.Interrupted)
            {
                response.was_successful = false;
                return -1;
            }
            foreach (var layer in job.Layers)
            {
                var slice = new Slice2D { slice_z = layer.Z };
                foreach (var region in layer.Regions.Where(r => r.Extruder == JobFile.Model))
                {
                    slice.contour_list.Add(new SliceContour
                    {
                        is_closed = true,
                        is_clockwise = false,
                        region_id = region.Extruder,
                        contour_type = SliceContourType.EXTERIOR_BOUNDARY,
                        vertices = new DoubleArray { elements = region.Outline.SelectMany(p => p).ToArray() }
                    });
                }
                response.slice_list.Add(slice);
            }
            response.number_of_slices = response.slice_list.Count;
            var text = JsonConvert.SerializeObject(job.Layers);
            if (operations.Contains(OperationSupport))
            {
                File.WriteAllText(Path.Combine(jobPath, jobName + ".json"), text);
            }
            if (operations.Contains(OperationToolpath))
            {
                using (var file = File.Create(Path.Combine(jobPath, jobName + ".sgm.gz")))
                using (var gzip = new GZipStream(file, CompressionMode.Compress))
                using (var writer = new StreamWriter(gzip))
                {
                    writer.Write(text);
                }
            }
            response.was_successful = true;
            response.diagnostic_info.Add(Success("Sliced " + response.number_of_slices + " layers"));
            return 0;
        }

        /// <summary>
        /// Cuts the part, centred on the origin in x and y, at the middle of every layer; the
        /// layers under the part are a support base wider than its footprint. Lengths are in
        /// inches.
        /// </summary>
        public static JobFile Slice(Application app, string prmPath, string stlPath, bool unitsMM, List<DiagnosticInfo> diagnostics)
        {
            if (!File.Exists(prmPath))
            {
                diagnostics.Add(Failure(DiagnosticInfoErrorCategory.ERROR_CATEGORY_MODELER, DiagnosticInfoStatusCode.STL_NOT_FOUND, "Parameters not found", prmPath));
                return null;
            }
            var prm = new Prm(prmPath);
            var sliceHeight = prm.Number("sliceHeight", 0);
            foreach (var key in new[] { "modelerType", "sliceHeight", "modelMaterial" })
            {
                if (prm[key] == "" || (key == "sliceHeight" && sliceHeight <= 0))
                {
                    diagnostics.Add(Failure(DiagnosticInfoErrorCategory.ERROR_CATEGORY_MODELER, DiagnosticInfoStatusCode.MISSING_PARAMS, "Missing parameter", key));
                    return null;
                }
            }

            Mesh mesh;
            try
            {
                mesh = Mesh.Read(stlPath, unitsMM ? 1 / MillimetresPerInch : 1);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                diagnostics.Add(Failure(DiagnosticInfoErrorCategory.ERROR_CATEGORY_MODELER, DiagnosticInfoStatusCode.STL_NOT_FOUND, e.Message, stlPath));
                return null;
            }

            var hasSupport = prm["supportMaterial"] != "";
            var zShrink = prm.Number("main:material:zShrink", 1);
            var baseLayers = hasSupport ? (int)Math.Ceiling(BaseHeight / sliceHeight - 1e-9) : 0;
            var min = mesh.Min;
            var max = mesh.Max;
            var cx = (min.X + max.X) / 2;
            var cy = (min.Y + max.Y) / 2;
            var part = mesh.Transformed(p => new Point3(p.X - cx, p.Y - cy, (p.Z - min.Z) * zShrink + baseLayers * sliceHeight));
            var top = (max.Z - min.Z) * zShrink + baseLayers * sliceHeight;
            var count = (int)Math.Ceiling(top / sliceHeight - 1e-9);

            var job = new JobFile
            {
                MachineType = prm["modelerType"],
                PartMaterial = prm["modelMaterial"],
                PartTip = prm["modelTip"],
                SupportMaterial = prm["supportMaterial"],
                SupportTip = prm["supportTip"],
                Color = prm["modelMaterialColor"],
                BuildMode = prm["buildMode"],
                PartBuildStyle = prm["draftModeGui"],
                BuildVersion = typeof(Generator).Assembly.GetName().Version.ToString(),
                Guid = Guid.NewGuid().ToString(),
                MajorVersion = 9,
                MinorVersion = prm["variableWidthRemnantFill"].Equals("true", StringComparison.OrdinalIgnoreCase) ? 8 : 5,
                SliceHeight = sliceHeight,
                SlicerType = prm["useAdaptiveSlice"].Equals("true", StringComparison.OrdinalIgnoreCase) ? 1 : 0,
                Shrink = new[] { 1, 1, zShrink },
                OvenTempOffset = (float)prm.Number("ovenTempOffset", 0),
                Confidential = prm["cmbConfidentialFlag"].Equals("true", StringComparison.OrdinalIgnoreCase)
            };
            job.Extruders.Add(new JobFile.ExtruderEntry { SliceHeight = (float)sliceHeight, Tip = job.PartTip, Material = job.PartMaterial, MaterialId = (int)prm.Number("modelMaterialColorId", -1) });
            if (hasSupport)
            {
                job.Extruders.Add(new JobFile.ExtruderEntry { SliceHeight = (float)sliceHeight, Tip = job.SupportTip, Material = job.SupportMaterial, MaterialId = -1 });
            }

            var footprint = Outline.Hull(part.Vertices.Select(p => new[] { p.X, p.Y }));
            for (var i = 0; i < count; i++)
            {
                if (app.Interrupted)
                {
                    return job;
                }
                var layer = new JobFile.Layer { Z = (i + 1) * sliceHeight, Thickness = sliceHeight };
                if (i < baseLayers)
                {
                    layer.Regions.Add(new JobFile.Region
                    {
                        Extruder = JobFile.Support,
                        Outline = Outline.Rectangle(footprint.Min(p => p[0]) - BaseMargin, footprint.Min(p => p[1]) - BaseMargin,
                            footprint.Max(p => p[0]) + BaseMargin, footprint.Max(p => p[1]) + BaseMargin)
                    });
                    app.Progress(100 * (i + 1) / baseLayers, "Generating supports: base layer " + (i + 1));
                }
                else
                {
                    var section = Outline.Hull(part.Section(layer.Z - sliceHeight / 2));
                    if (section.Count >= 3)
                    {
                        layer.Regions.Add(new JobFile.Region { Extruder = JobFile.Model, Outline = section });
                    }
                    app.Progress(100 * (i + 1) / count, "Slicing layer " + (i + 1) + " of " + count);
                }
                job.Layers.Add(layer);
            }
            app.Progress(100, "Generating toolpaths for " + job.Layers.Count + " layers");
            return job;
        }
    }
}
