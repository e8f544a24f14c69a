// Stand-in for the native scene engine behind SceneCLR.SceneBridge (STR_Scene): a scene of the
// tray's STL models placed by their matrices; its operations measure, arrange, slice and pack those
// models and write plain images and files, reporting progress and heeding a cancel.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Common.Data.Enums;
using Common.Shared;
using Newtonsoft.Json;
using PJService.Data;
using PJService.Data.Estimations;
using PJService.Data.Messages;
using PJService.Data.Nodes;
using StlUtilities;
using StlUtilities.Mathematics;
using StlUtilities.STL;

namespace SceneCLR
{
    public class SceneBridge : IDisposable
    {
        private const double ModelDensity = 1.18;   // mg per mm³
        private const double SupportDensity = 1.1;  // mg per mm³
        private const double PlacementGap = 5;      // mm between placed items
        private static readonly Color Background = Color.FromArgb(127, 127, 127);

        private readonly string printerDatabasePath;
        private readonly bool useKatana;
        private TrayDescription tray;
        private Gender gender;
        private List<TrayModel> models = new List<TrayModel>();

        public SceneBridge(string printerDatabasePath, bool useKatana)
        {
            this.printerDatabasePath = printerDatabasePath;
            this.useKatana = useKatana;
        }

        public void Dispose()
        {
            models = new List<TrayModel>();
        }

        /// <summary>Loads every leaf item's model; false when one can't be read.</summary>
        public bool BuildScene(TrayDescription trayDescription, Gender gender, PolyJetServiceEnums enums, TaskHelper taskHelper)
        {
            tray = trayDescription;
            this.gender = gender;
            var leaves = TrayItemUtilities.FlattenTrayItems(trayDescription.TrayItems).Where(item => !string.IsNullOrEmpty(item.ModelUrl)).ToList();
            models = new List<TrayModel>();
            foreach (var leaf in leaves)
            {
                if (taskHelper.IsCanceledHandler())
                {
                    return false;
                }
                try
                {
                    models.Add(new TrayModel(leaf));
                }
                catch (Exception)
                {
                    return false;
                }
                taskHelper.ReportFloatProgressHandler(0, (float)models.Count / leaves.Count);
            }
            return true;
        }

        /// <summary>An item reaching outside the tray is UnableToMove.</summary>
        public eErrorCode Validate(ref IReadOnlyDictionary<string, eValidationErrorCode> results, ref float deadZoneSpan, TaskHelper taskHelper)
        {
            var invalid = models.Where(m => !FitsTray(m.Min, m.Max)).ToDictionary(m => m.Item.Id, m => eValidationErrorCode.UnableToMove);
            results = invalid;
            deadZoneSpan = gender.DefaultDeadZoneSpan;
            taskHelper.ReportFloatProgressHandler(1, 1);
            return invalid.Any() ? eErrorCode.Failure : eErrorCode.Success;
        }

        public eErrorCode ValidateDentalAesthetic(ref IReadOnlyDictionary<string, eValidationErrorCode> results, TaskHelper taskHelper)
        {
            results = new Dictionary<string, eValidationErrorCode>();
            return eErrorCode.Success;
        }

        /// <summary>
        /// Slices of the print mode's layer height up to the tallest model; each slice takes the
        /// models' width over the mode's speed plus a second; each model's resin is its volume by
        /// density, and the support fills the space under it down to the tray.
        /// </summary>
        public IEnumerable<PrintModeEstimations> Estimate(PrintMode printMode, TaskHelper taskHelper)
        {
            double layer = printMode.AverageLayerInMicrons > 0 ? printMode.AverageLayerInMicrons / 1000.0 : 0.03;
            double height = models.Any() ? models.Max(m => m.Max[2]) : 0;
            int slices = (int)Math.Ceiling(height / layer);
            double width = models.Any() ? models.Max(m => m.Max[0]) - models.Min(m => m.Min[0]) : 0;
            float sliceTime = (float)(width / (printMode.RadiusVelocity > 0 ? printMode.RadiusVelocity : 500) + 1);
            var estimation = new PrintModeEstimations(printMode, (int)Math.Round(slices * sliceTime), sliceTime, 0, slices);
            foreach (var byMaterial in models.GroupBy(m => m.Item.Material ?? string.Empty))
            {
                estimation.MaterialConsumptions.Add(new MaterialEstimation(byMaterial.Key, (float)(byMaterial.Sum(m => m.Volume) * ModelDensity), eTankType.Model));
            }
            var support = tray.LoadedMaterials.TraySupports.FirstOrDefault() ?? gender.DefaultSupportNames.FirstOrDefault();
            estimation.MaterialConsumptions.Add(new MaterialEstimation(support, (float)(models.Sum(m => m.FootprintArea * m.Min[2]) * SupportDensity), eTankType.Support));
            for (int i = 0; i < slices; i++)
            {
                estimation.TimePerSlice.Add(sliceTime);
            }
            taskHelper.ReportFloatProgressHandler(1, 1);
            return new List<PrintModeEstimations> { estimation };
        }

        /// <summary>
        /// Rows of items along X from the tray's corner, each set down on the tray; the items'
        /// matrices are moved accordingly.
        /// </summary>
        public IEnumerable<TrayItem> AutomaticPlacement(TaskHelper taskHelper, out bool isValid, out float deadZoneSpan, out double coveredAreaRatio)
        {
            double x = PlacementGap, y = PlacementGap, rowDepth = 0;
            isValid = true;
            foreach (var item in tray.TrayItems)
            {
                var parts = models.Where(m => m.Item == item || (item.Children != null && TrayItemUtilities.GetLeaves(item).Contains(m.Item))).ToList();
                if (!parts.Any())
                {
                    continue;
                }
                double[] min = Enumerable.Range(0, 3).Select(i => parts.Min(m => m.Min[i])).ToArray();
                double[] max = Enumerable.Range(0, 3).Select(i => parts.Max(m => m.Max[i])).ToArray();
                if (x + max[0] - min[0] > gender.PrinterTrayXSizeInMM)
                {
                    x = PlacementGap;
                    y += rowDepth + PlacementGap;
                    rowDepth = 0;
                }
                var shift = new[] { x - min[0], y - min[1], -min[2] };
                foreach (var part in parts)
                {
                    part.Item.Matrix = Translate(part.Item.Matrix, shift);
                }
                isValid &= FitsTray(new[] { x, y, 0 }, new[] { x + max[0] - min[0], y + max[1] - min[1], max[2] - min[2] });
                x += max[0] - min[0] + PlacementGap;
                rowDepth = Math.Max(rowDepth, max[1] - min[1]);
                taskHelper.ReportFloatProgressHandler(1, 1f / tray.TrayItems.Count);
            }
            deadZoneSpan = gender.DefaultDeadZoneSpan;
            coveredAreaRatio = models.Sum(m => m.FootprintArea) / (gender.PrinterTrayXSizeInMM * gender.PrinterTrayYSizeInMM);
            return tray.TrayItems;
        }

        /// <summary>Cross-sections FromSlice..ToSlice as PNGs over the whole tray (ResolutionX/Y mm a pixel, ResolutionZ mm a slice).</summary>
        public eErrorCode SlicePreview(TaskHelper taskHelper, SlicePreviewRequest request)
        {
            if (request.ResolutionX <= 0 || request.ResolutionY <= 0 || request.ResolutionZ <= 0 || request.ToSlice < request.FromSlice)
            {
                return eErrorCode.Failure;
            }
            return WriteSlices(taskHelper, request.SlicesOutputPath, request.ResolutionX, request.ResolutionY, request.ResolutionZ, request.FromSlice, request.ToSlice)
                ? eErrorCode.Success : eErrorCode.Failure;
        }

        /// <summary>Writes each model again as a binary STL named by its id, without degenerate triangles and with normals recomputed.</summary>
        public bool MeshFix(TaskHelper taskHelper, ITrayRepairData repairData)
        {
            Directory.CreateDirectory(repairData.outputPath);
            foreach (var model in models)
            {
                var triangles = StlFile.Read(model.Item.ModelUrl).Where(t => Area(t.Vertices) > 0).ToList();
                triangles.ForEach(t => t.ComputeNormal());
                StlFile.WriteBinary(Path.Combine(repairData.outputPath, model.Item.Id + ".stl"), triangles);
                taskHelper.ReportFloatProgressHandler(1, 1f / models.Count);
            }
            return models.Any();
        }

        /// <summary>The tray seen from above, as the PNG at OutputPath.</summary>
        public bool LabelStitching(TaskHelper taskHelper, LabelStitchingData data)
        {
            SaveTopView(data.OutputPath, models, 1, 1);
            taskHelper.ReportFloatProgressHandler(1, 1);
            return models.Any();
        }

        /// <summary>Writes the tray file with the fabric image added, under the output folder.</summary>
        public bool ThreeDFashion(string registrationImage, string fabricImage, string objzfFile, string outputPath)
        {
            if (!File.Exists(registrationImage) || !File.Exists(fabricImage) || !File.Exists(objzfFile))
            {
                return false;
            }
            Directory.CreateDirectory(outputPath);
            var output = Path.Combine(outputPath, Path.GetFileName(objzfFile));
            File.Copy(objzfFile, output, true);
            using (var zip = ZipFile.Open(output, ZipArchiveMode.Update))
            {
                zip.CreateEntryFromFile(fabricImage, Path.GetFileName(fabricImage));
            }
            return true;
        }

        /// <summary>The outlines of the models that stand above the tray (and so need support), as support.png under ResultsPath.</summary>
        public bool VisualizeSupport(TaskHelper taskHelper, VectorSupportRequest request)
        {
            Directory.CreateDirectory(request.ResultsPath);
            SaveTopView(Path.Combine(request.ResultsPath, "support.png"), models.Where(m => m.Min[2] > 0), request.ResolutionX, request.ResolutionY);
            taskHelper.ReportFloatProgressHandler(1, 1);
            return true;
        }

        /// <summary>Each model moved by the offsets onto the object's surface, written as an STL under OutputPath.</summary>
        public int CreatePrintOnObject(out IReadOnlyDictionary<string, string> pathPerItem, TaskHelper taskHelper, PrintOnObjectRequest request)
        {
            Directory.CreateDirectory(request.OutputPath);
            var paths = new Dictionary<string, string>();
            foreach (var model in models)
            {
                var shift = new[] { request.Dx - model.Min[0], request.Dy - model.Min[1], request.Dh - model.Min[2] };
                var path = Path.Combine(request.OutputPath, model.Item.Id + ".stl");
                StlFile.WriteBinary(path, model.Triangles.Select(t => Moved(t, shift)).ToList());
                paths[model.Item.Id] = path;
            }
            pathPerItem = paths;
            taskHelper.ReportFloatProgressHandler(1, 1);
            return 0;
        }

        /// <summary>Each model's outline fitted into the jig's width and height, as a PNG under OutputPath, keyed by the model's path.</summary>
        public int CreatePrintOnJig(out IReadOnlyDictionary<string, string> pathPerItem, TaskHelper taskHelper, PrintOnJigRequest request)
        {
            Directory.CreateDirectory(request.OutputPath);
            var paths = new Dictionary<string, string>();
            foreach (var model in models)
            {
                double scale = Math.Max((model.Max[0] - model.Min[0]) / request.Width, (model.Max[1] - model.Min[1]) / request.Height);
                var path = Path.Combine(request.OutputPath, model.Item.Id + ".png");
                using (var bitmap = new Bitmap((int)request.Width, (int)request.Height))
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.White);
                    model.DrawTopView(graphics, Brushes.Black, scale, scale, model.Min[0], model.Min[1]);
                    bitmap.Save(path, ImageFormat.Png);
                }
                paths[model.Item.ModelUrl] = path;
            }
            pathPerItem = paths;
            taskHelper.ReportFloatProgressHandler(1, 1);
            return 0;
        }

        /// <summary>
        /// The tray file: a zip of the tray description, the models, the snapshot and the
        /// estimations, with the versions and the printer type it was packed for.
        /// </summary>
        public bool Pack(string trayFile, string snapshotPath, IEnumerable<PrintModeEstimations> estimations, UserDefinedPreferences preferences,
            TaskHelper taskHelper, uint slicer, string apiVersion)
        {
            using (var zip = ZipFile.Open(trayFile, ZipArchiveMode.Create))
            {
                foreach (var model in models)
                {
                    zip.CreateEntryFromFile(model.Item.ModelUrl, "models/" + model.Item.Id + Path.GetExtension(model.Item.ModelUrl));
                    taskHelper.ReportFloatProgressHandler(1, 1f / (models.Count + 1));
                }
                if (!string.IsNullOrEmpty(snapshotPath))
                {
                    zip.CreateEntryFromFile(snapshotPath, "snapshot.png");
                }
                var packed = new PackedTray { ApiVersion = apiVersion, Slicer = slicer, MachineTypeId = gender.PrinterTypeId, Tray = tray, Estimations = estimations };
                using (var writer = new StreamWriter(zip.CreateEntry("tray.json").Open()))
                {
                    writer.Write(JsonConvert.SerializeObject(packed));
                }
            }
            return true;
        }

        /// <summary>Unpacks a tray file into the folder; models missing from it are listed.</summary>
        public TrayNodeResult Import(string trayFile, string folder, TaskHelper taskHelper)
        {
            ZipFile.ExtractToDirectory(trayFile, folder);
            var packed = JsonConvert.DeserializeObject<PackedTray>(File.ReadAllText(Path.Combine(folder, "tray.json")));
            var missing = new List<string>();
            foreach (var leaf in TrayItemUtilities.FlattenTrayItems(packed.Tray.TrayItems).Where(item => !string.IsNullOrEmpty(item.ModelUrl)))
            {
                var extracted = Path.Combine(folder, "models", leaf.Id + Path.GetExtension(leaf.ModelUrl));
                if (!File.Exists(extracted))
                {
                    missing.Add(leaf.ModelUrl);
                }
                leaf.ModelUrl = extracted;
            }
            taskHelper.ReportFloatProgressHandler(1, 1);
            return new TrayNodeResult(packed.Tray.TrayId, packed.Tray.TrayItems)
            {
                MachineTypeId = packed.MachineTypeId,
                ResinNames = packed.Tray.LoadedMaterials.TrayMaterials,
                SupportNames = packed.Tray.LoadedMaterials.TraySupports,
                MissingFiles = missing,
                PrintMode = packed.Tray.PackParams != null ? packed.Tray.PackParams.PrintMode : 0
            };
        }

        private class PackedTray
        {
            public string ApiVersion;
            public uint Slicer;
            public int MachineTypeId;
            public TrayDescription Tray;
            public IEnumerable<PrintModeEstimations> Estimations;
        }

        /// <summary>AES of the text under the SHA-256 of the key, as base64.</summary>
        public string Encrypt(string message, string key)
        {
            using (var aes = Aes.Create())
            using (var sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                aes.IV = new byte[16];
                var plain = Encoding.UTF8.GetBytes(message);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        /// <summary>The jaw (gingiva) is the larger of the two models: 0 when it is the first, 1 when the second, 2 when one can't be read.</summary>
        public int IsGingivaOrTeeth(string firstStl, string secondStl)
        {
            try
            {
                var first = new TrayModel(new TrayItem { ModelUrl = firstStl });
                var second = new TrayModel(new TrayItem { ModelUrl = secondStl });
                return first.Volume >= second.Volume ? 0 : 1;
            }
            catch (Exception)
            {
                return 2;
            }
        }

        /// <summary>
        /// Writes the model as an OBJ beside it, mapped onto the texture from above (u along X,
        /// v along Y), with its material file; returns the OBJ's path.
        /// </summary>
        public string TextureTheDenture(string stlPath, string texturePath)
        {
            var model = new TrayModel(new TrayItem { ModelUrl = stlPath });
            var basePath = Path.Combine(Path.GetDirectoryName(stlPath), Path.GetFileNameWithoutExtension(stlPath) + "_textured");
            var obj = new StringBuilder("mtllib " + Path.GetFileName(basePath) + ".mtl\nusemtl textured\n");
            double sizeX = Math.Max(model.Max[0] - model.Min[0], 1e-9), sizeY = Math.Max(model.Max[1] - model.Min[1], 1e-9);
            foreach (var p in model.Triangles.SelectMany(t => t))
            {
                obj.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "v {0} {1} {2}\nvt {3} {4}\n", p.X, p.Y, p.Z, (p.X - model.Min[0]) / sizeX, (p.Y - model.Min[1]) / sizeY);
            }
            for (int i = 1; i <= model.Triangles.Count * 3; i += 3)
            {
                obj.AppendFormat("f {0}/{0} {1}/{1} {2}/{2}\n", i, i + 1, i + 2);
            }
            File.WriteAllText(basePath + ".obj", obj.ToString());
            File.WriteAllText(basePath + ".mtl", "newmtl textured\nmap_Kd " + texturePath + "\n");
            return basePath + ".obj";
        }

        /// <summary>The number of slices of ResolutionZ up to the tallest model.</summary>
        public DacOperationResult DacInit(TaskHelper taskHelper, DacOperationRequest request)
        {
            if (!models.Any() || request.ResolutionZ <= 0)
            {
                return new DacOperationResult(0, 0, null, "", DacErrorCode.Input_Arguments_Are_Off);
            }
            taskHelper.ReportFloatProgressHandler(1, 1);
            return new DacOperationResult(0, (int)Math.Ceiling(models.Max(m => m.Max[2]) / request.ResolutionZ), null, "", DacErrorCode.No_Error);
        }

        /// <summary>Slice FromSlice of the painted models as PNG bytes; nothing without a translated painting.</summary>
        public DacOperationResult DacRenderSlice(TaskHelper taskHelper, DacOperationRequest request)
        {
            if (string.IsNullOrEmpty(request.TranslatedJson))
            {
                return new DacOperationResult(0, 0, null, "", DacErrorCode.Input_Arguments_Are_Off);
            }
            return RenderOneSlice(taskHelper, models, request.ResolutionX, request.ResolutionY, request.ResolutionZ, request.FromSlice);
        }

        public DacOperationResult DacRenderSlices(TaskHelper taskHelper, DacOperationRequest request)
        {
            bool written = WriteSlices(taskHelper, request.SlicesOutputPath, request.ResolutionX, request.ResolutionY, request.ResolutionZ, request.FromSlice, request.ToSlice);
            return new DacOperationResult(0, (int)(request.ToSlice - request.FromSlice + 1), null, request.SlicesOutputPath,
                written ? DacErrorCode.No_Error : DacErrorCode.Input_Arguments_Are_Off);
        }

        /// <summary>Slice FromSlice of the models that have a painting assigned.</summary>
        public DacOperationResult DigitalAnatomyRenderSlice(TaskHelper taskHelper, Dictionary<string, string> assignments, DigitalAnatomyRequest request)
        {
            return RenderOneSlice(taskHelper, models.Where(m => assignments.ContainsKey(m.Item.Id)).ToList(), request.ResolutionX, request.ResolutionY, request.ResolutionZ, request.FromSlice);
        }

        // Shares of each resin (by material id) in the painted volume. Each unit of the list is one
        // resin or digital material, its materials weighted by their frequencies.
        public Dictionary<short, double> GetResinDistributionSpheres(double spheresFraction, short spheresNumber, List<List<sDMunit>> resins)
        {
            return Distribution(resins, spheresFraction, 1 - spheresFraction);
        }

        public Dictionary<short, double> GetResinDistributionGyroid(double nominalSizeMM, double threshold, List<List<sDMunit>> resins)
        {
            return Distribution(resins, 1 - threshold, threshold);
        }

        public Dictionary<short, double> GetResinDistributionCubes(double volumeRatio, List<List<sDMunit>> resins)
        {
            return Distribution(resins, volumeRatio, 1 - volumeRatio);
        }

        /// <summary>Fibres of core radius intRad and coated radius extRad on a square lattice of nomDist.</summary>
        public Dictionary<short, double> GetResinDistributionFibers(double nomDist, double intRad, double extRad, double angle, List<List<sDMunit>> resins)
        {
            double core = Math.Min(1, Math.PI * intRad * intRad / (nomDist * nomDist));
            double coated = Math.Min(1, Math.PI * extRad * extRad / (nomDist * nomDist)) - core;
            return Distribution(resins, core, coated, 1 - core - coated);
        }

        public Dictionary<short, double> GetResinDistributionPerlin(Dictionary<short, double> background, List<double> lowThresh, List<double> highThresh, List<List<sDMunit>> resins)
        {
            return NoiseDistribution(background, highThresh, resins);
        }

        public Dictionary<short, double> GetResinDistributionTuring(Dictionary<short, double> background, List<double> lowThresh, List<double> highThresh, List<List<sDMunit>> resins)
        {
            return NoiseDistribution(background, highThresh, resins);
        }

        /// <summary>Every unit an equal share.</summary>
        public Dictionary<short, double> GetResinDistributionDM(List<List<sDMunit>> resins)
        {
            return Distribution(resins, resins.Select(unit => 1.0 / resins.Count).ToArray());
        }

        /// <summary>Each assembly is a denture: its largest part the base, the others its tooth shells.</summary>
        public List<TrayDentureAssembly> ConvertDenturesForClassification(out IReadOnlyDictionary<string, eValidationErrorCode> invalidDentures)
        {
            var dentures = new List<TrayDentureAssembly>();
            var invalid = new Dictionary<string, eValidationErrorCode>();
            var identity = Enumerable.Range(0, 4).Select(r => Enumerable.Range(0, 4).Select(c => r == c ? 1f : 0f).ToArray()).ToArray();
            foreach (var item in tray.TrayItems.Where(item => item.Children != null && item.Children.Count > 1))
            {
                var parts = models.Where(m => item.Children.Contains(m.Item)).OrderByDescending(m => m.Volume).ToList();
                if (parts.Count < 2)
                {
                    invalid[item.Id] = eValidationErrorCode.InsufficientSpaceTooth;
                    continue;
                }
                var denture = new TrayDentureAssembly(item.Name ?? item.Id, identity);
                denture.AssemblyTris = parts.SelectMany(m => m.Triangles)
                    .Select(t => t.Select(p => new List<double> { p.X, p.Y, p.Z }).ToList()).ToList();
                foreach (var tooth in parts.Skip(1))
                {
                    denture.AddShell(tooth.Item.Id, (float)tooth.Min[0], (float)tooth.Min[1], (float)tooth.Min[2], (float)tooth.Max[0], (float)tooth.Max[1], (float)tooth.Max[2], false);
                }
                denture.BuildAssemblyScene();
                dentures.Add(denture);
            }
            invalidDentures = invalid;
            return dentures;
        }

        /// <summary>
        /// For each rendered denture image (prefix + index + ".png"), each separate shape that
        /// differs from the background colour of the corner is one tooth found at its centre: the
        /// largest third are molars, the smallest third incisors, the rest canines.
        /// </summary>
        public List<DentureClassification> Teeth_Classification_ML(string imageFolder, string imagePrefix, int dentureCount, int width, int height)
        {
            var result = new List<DentureClassification>();
            for (int d = 0; d < dentureCount; d++)
            {
                var classification = new DentureClassification { Name = imagePrefix + d };
                var file = Path.Combine(imageFolder, imagePrefix + d + ".png");
                if (File.Exists(file))
                {
                    using (var image = new Bitmap(file))
                    {
                        var shapes = Shapes(image).OrderByDescending(s => s.Count).ToList();
                        for (int i = 0; i < shapes.Count; i++)
                        {
                            int toothClass = i < shapes.Count / 3 ? 0 : i >= shapes.Count * 2 / 3 ? (int)TrayObjectsClassification.Incisor : (int)TrayObjectsClassification.Canine;
                            classification.Classifications.Add(new ToothClassification((float)shapes[i].Average(p => p.X), (float)shapes[i].Average(p => p.Y), 0, toothClass));
                        }
                    }
                }
                result.Add(classification);
            }
            return result;
        }

        /// <summary>The print modes that allow the tray's number of resins, are enabled in the mask, and when the support is the printer's.</summary>
        public static IEnumerable<PrintMode> GetTrayAvailablePrintingModes(Gender gender, List<string> usedMaterialNames, List<string> reservedMaterialNames, int enableModes, string supportName)
        {
            if (!gender.Supports.Values.Any(support => support.Name == supportName))
            {
                return new List<PrintMode>();
            }
            int resinCount = usedMaterialNames.Distinct().Count();
            return gender.PrintModesParameters
                .Where(mode => mode.NumbersAllowedResins.Contains(resinCount) && (enableModes & (1 << mode.Id)) != 0)
                .ToList();
        }

        private bool FitsTray(double[] min, double[] max)
        {
            return min[0] >= 0 && min[1] >= 0 && min[2] >= 0 && max[0] <= gender.PrinterTrayXSizeInMM && max[1] <= gender.PrinterTrayYSizeInMM && max[2] <= gender.PrinterTrayZSizeInMM;
        }

        private Bitmap Slice(IEnumerable<TrayModel> sliced, double mmPerPixelX, double mmPerPixelY, double z)
        {
            int columns = (int)Math.Ceiling(gender.PrinterTrayXSizeInMM / mmPerPixelX), rows = (int)Math.Ceiling(gender.PrinterTrayYSizeInMM / mmPerPixelY);
            var bitmap = new Bitmap(columns, rows);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Background);
                foreach (var model in sliced)
                {
                    using (var brush = new SolidBrush(ResinColor(model.Item.Material)))
                    {
                        model.DrawSlice(graphics, brush, z, mmPerPixelX, mmPerPixelY, rows);
                    }
                }
            }
            return bitmap;
        }

        private bool WriteSlices(TaskHelper taskHelper, string folder, double mmPerPixelX, double mmPerPixelY, double sliceHeight, uint fromSlice, uint toSlice)
        {
            if (mmPerPixelX <= 0 || mmPerPixelY <= 0 || sliceHeight <= 0 || toSlice < fromSlice)
            {
                return false;
            }
            Directory.CreateDirectory(folder);
            for (uint slice = fromSlice; slice <= toSlice; slice++)
            {
                if (taskHelper.IsCanceledHandler())
                {
                    return false;
                }
                using (var bitmap = Slice(models, mmPerPixelX, mmPerPixelY, (slice + 0.5) * sliceHeight))
                {
                    bitmap.Save(Path.Combine(folder, "slice_" + slice.ToString("D5") + ".png"), ImageFormat.Png);
                }
                taskHelper.ReportFloatProgressHandler(1, (float)(slice - fromSlice + 1) / (toSlice - fromSlice + 1));
            }
            return true;
        }

        private DacOperationResult RenderOneSlice(TaskHelper taskHelper, List<TrayModel> sliced, double mmPerPixelX, double mmPerPixelY, double sliceHeight, uint slice)
        {
            if (mmPerPixelX <= 0 || mmPerPixelY <= 0 || sliceHeight <= 0)
            {
                return new DacOperationResult(0, 0, null, "", DacErrorCode.Input_Arguments_Are_Off);
            }
            using (var bitmap = Slice(sliced, mmPerPixelX, mmPerPixelY, (slice + 0.5) * sliceHeight))
            using (var png = new MemoryStream())
            {
                bitmap.Save(png, ImageFormat.Png);
                taskHelper.ReportFloatProgressHandler(1, 1);
                return new DacOperationResult(0, 1, png.ToArray(), "", DacErrorCode.No_Error);
            }
        }

        private void SaveTopView(string path, IEnumerable<TrayModel> drawn, double mmPerPixelX, double mmPerPixelY)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            using (var bitmap = new Bitmap((int)Math.Ceiling(gender.PrinterTrayXSizeInMM / mmPerPixelX), (int)Math.Ceiling(gender.PrinterTrayYSizeInMM / mmPerPixelY)))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Background);
                foreach (var model in drawn)
                {
                    using (var brush = new SolidBrush(ResinColor(model.Item.Material)))
                    {
                        model.DrawTopView(graphics, brush, mmPerPixelX, mmPerPixelY);
                    }
                }
                bitmap.Save(path, ImageFormat.Png);
            }
        }

        private Color ResinColor(string materialName)
        {
            var resin = gender.Resins.Values.FirstOrDefault(r => r.Name == materialName);
            return resin == null ? Color.White : Color.FromArgb(resin.ResinColor.Red, resin.ResinColor.Green, resin.ResinColor.Blue);
        }

        private static Dictionary<short, double> NoiseDistribution(Dictionary<short, double> background, List<double> shares, List<List<sDMunit>> resins)
        {
            var weights = shares.Select(s => Math.Max(0, Math.Min(1, s))).ToList();
            double total = weights.Sum();
            var scaled = weights.Select(w => total > 1 ? w / total : w).ToArray();
            var distribution = Distribution(resins, scaled);
            double rest = 1 - scaled.Sum(), backgroundTotal = background.Values.Sum();
            foreach (var entry in background.Where(e => backgroundTotal > 0))
            {
                distribution[entry.Key] = (distribution.ContainsKey(entry.Key) ? distribution[entry.Key] : 0) + rest * entry.Value / backgroundTotal;
            }
            return distribution;
        }

        private static Dictionary<short, double> Distribution(List<List<sDMunit>> resins, params double[] unitShares)
        {
            var distribution = new Dictionary<short, double>();
            for (int u = 0; u < resins.Count && u < unitShares.Length; u++)
            {
                double frequencies = resins[u].Sum(unit => unit.Frequency);
                foreach (var unit in resins[u].Where(unit => frequencies > 0))
                {
                    short id = (short)unit.MaterialId;
                    distribution[id] = (distribution.ContainsKey(id) ? distribution[id] : 0) + Math.Max(0, unitShares[u]) * unit.Frequency / frequencies;
                }
            }
            return distribution;
        }

        private static float[][] Translate(float[][] matrix, double[] shift)
        {
            var moved = matrix != null ? matrix.Select(row => row.ToArray()).ToArray()
                : Enumerable.Range(0, 4).Select(r => Enumerable.Range(0, 4).Select(c => r == c ? 1f : 0f).ToArray()).ToArray();
            for (int i = 0; i < 3; i++)
            {
                moved[i][3] += (float)shift[i];
            }
            return moved;
        }

        private static StlTriangle Moved(Point3[] triangle, double[] shift)
        {
            var moved = StlTriangle.Create(new Point3(triangle[0].X + shift[0], triangle[0].Y + shift[1], triangle[0].Z + shift[2]),
                new Point3(triangle[1].X + shift[0], triangle[1].Y + shift[1], triangle[1].Z + shift[2]),
                new Point3(triangle[2].X + shift[0], triangle[2].Y + shift[1], triangle[2].Z + shift[2]), null);
            moved.ComputeNormal();
            return moved;
        }

        private static double Area(Point3[] t)
        {
            var a = t[1].Subtract(t[0]);
            var b = t[2].Subtract(t[0]);
            return Math.Sqrt(Math.Pow(a.Y * b.Z - a.Z * b.Y, 2) + Math.Pow(a.Z * b.X - a.X * b.Z, 2) + Math.Pow(a.X * b.Y - a.Y * b.X, 2)) / 2;
        }

        /// <summary>Pixel sets of the 4-connected regions whose colour differs from the image's corner.</summary>
        private static List<List<Point>> Shapes(Bitmap image)
        {
            var background = image.GetPixel(0, 0).ToArgb();
            var seen = new bool[image.Width, image.Height];
            var shapes = new List<List<Point>>();
            for (int x = 0; x < image.Width; x++)
            {
                for (int y = 0; y < image.Height; y++)
                {
                    if (seen[x, y] || image.GetPixel(x, y).ToArgb() == background)
                    {
                        continue;
                    }
                    var shape = new List<Point>();
                    var pending = new Stack<Point>(new[] { new Point(x, y) });
                    seen[x, y] = true;
                    while (pending.Count > 0)
                    {
                        var p = pending.Pop();
                        shape.Add(p);
                        foreach (var n in new[] { new Point(p.X + 1, p.Y), new Point(p.X - 1, p.Y), new Point(p.X, p.Y + 1), new Point(p.X, p.Y - 1) })
                        {
                            if (n.X >= 0 && n.Y >= 0 && n.X < image.Width && n.Y < image.Height && !seen[n.X, n.Y] && image.GetPixel(n.X, n.Y).ToArgb() != background)
                            {
                                seen[n.X, n.Y] = true;
                                pending.Push(n);
                            }
                        }
                    }
                    shapes.Add(shape);
                }
            }
            return shapes;
        }
    }
}
