// Stands in for OriginSceneClr (the native tray and support engine): a plain scene of the tray items' meshes, their boxes and simple geometry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Shared;
using Newtonsoft.Json;
using TrayData;

namespace OriginSceneClr
{
    /// <summary>
    /// Holds the items of one tray (read from their STL files and placed by their matrices, Z up,
    /// the tray spanning 0..size on each axis) and answers the scene operations from that geometry.
    /// Status codes: 0 success, 1 failure.
    /// </summary>
    public class OriginSceneBridge : IDisposable
    {
        private const double Eps = 1e-6;
        private const int Ok = 0;
        private const int Failed = 1;

        private readonly Dictionary<string, List<Vec3[]>> meshCache = new Dictionary<string, List<Vec3[]>>();
        private readonly List<SceneItem> items = new List<SceneItem>();
        private readonly List<Vec3[]> supports = new List<Vec3[]>();
        private double trayX, trayY, trayZ;
        private double sliceThickness, separation, margin, zElevation;
        private uint numOfSlices;

        public bool BuildScene<TPrinter, TMaterial, TPrint>(Description<TPrinter, TMaterial, TPrint> description, TaskHelper taskHelper)
            where TPrinter : PrinterProfile
            where TMaterial : MaterialProfile
            where TPrint : PrintProfile
        {
            return UpdateScene(description, description.Zelevation, taskHelper);
        }

        public bool UpdateScene<TPrinter, TMaterial, TPrint>(Description<TPrinter, TMaterial, TPrint> description, double zElev, TaskHelper taskHelper)
            where TPrinter : PrinterProfile
            where TMaterial : MaterialProfile
            where TPrint : PrintProfile
        {
            trayX = description.PrinterProperties?.PrinterTrayXSizeMM ?? 0;
            trayY = description.PrinterProperties?.PrinterTrayYSizeMM ?? 0;
            trayZ = description.PrinterProperties?.PrinterTrayZSizeMM ?? 0;
            sliceThickness = description.MaterialProperties?.SliceThickness > 0 ? description.MaterialProperties.SliceThickness : 0.1;
            separation = description.MaterialProperties?.SeparationMM ?? 0;
            margin = description.MaterialProperties?.TrayMarginMM ?? 0;
            zElevation = zElev;

            items.Clear();
            supports.Clear();
            foreach (var trayItem in description.TrayItems ?? new List<TrayItem>())
            {
                if (trayItem.FilePath == null || trayItem.FilePath.Count == 0)
                {
                    throw new ArgumentException("Tray item " + trayItem.Id + " has no mesh file.");
                }

                var local = new List<Vec3[]>();
                foreach (var path in trayItem.FilePath)
                {
                    if (!meshCache.TryGetValue(path, out var mesh))
                    {
                        mesh = Stl.Read(path);
                        meshCache[path] = mesh;
                    }

                    local.AddRange(mesh);
                }

                var item = new SceneItem { Item = trayItem, Local = local };
                item.Place(Transform.From(trayItem.Matrix), zElevation);
                items.Add(item);
            }

            Report(taskHelper);
            return true;
        }

        public int Validate(ref IReadOnlyDictionary<string, ValidationType> result, TaskHelper taskHelper)
        {
            var validation = new Dictionary<string, ValidationType>();
            foreach (var item in items)
            {
                var box = item.Box;
                var type = ValidationType.Valid;
                if (box.Min.Z < -Eps)
                {
                    type = ValidationType.IntersectPlatform;
                }
                else if (trayX > 0 && trayY > 0 && (box.Min.X < -Eps || box.Min.Y < -Eps || box.Max.X > trayX + Eps || box.Max.Y > trayY + Eps))
                {
                    type = ValidationType.OutOfTrayBoundsInXZPlane;
                }
                else if (trayZ > 0 && box.Max.Z > trayZ + Eps)
                {
                    type = ValidationType.OutOfTrayBoundsInYAxis;
                }
                else if (items.Any(other => other != item && other.Box.Overlaps(box, Eps)))
                {
                    type = ValidationType.IntersectWithOther;
                }

                validation[item.Item.Id ?? item.Item.ItemName ?? string.Empty] = type;
            }

            result = validation;
            Report(taskHelper);
            return validation.Values.All(v => v == ValidationType.Valid) ? Ok : Failed;
        }

        /// <summary>
        /// Cuts the tray into layers of the material's slice thickness between the requested heights,
        /// finding each layer's crossing triangles; the layer count is kept for GetNumOfSlices.
        /// </summary>
        public int Slice(TaskHelper taskHelper, SliceReqData request)
        {
            numOfSlices = 0;
            var all = items.SelectMany(i => i.World).Concat(supports).ToList();
            if (all.Count == 0)
            {
                return Failed;
            }

            var top = Math.Min(Box.Of(all).Max.Z, request.SliceToMM);
            var bottom = Math.Max(0, request.SliceFromMM);
            var layers = top > bottom ? (int)Math.Ceiling((top - bottom) / sliceThickness - Eps) : 0;
            for (int layer = 0; layer < layers; layer++)
            {
                if (taskHelper.IsCanceled())
                {
                    return -1;
                }

                var z = bottom + (layer + 0.5) * sliceThickness;
                var crossing = all.Count(t => Math.Min(t[0].Z, Math.Min(t[1].Z, t[2].Z)) <= z && Math.Max(t[0].Z, Math.Max(t[1].Z, t[2].Z)) >= z);
                if (crossing > 0)
                {
                    numOfSlices++;
                }
            }

            Report(taskHelper);
            return Ok;
        }

        public uint GetNumOfSlices()
        {
            return numOfSlices;
        }

        public float GetTrayVolume(ref float partVolume, ref float supportVolume)
        {
            partVolume = (float)items.Sum(i => Stl.Volume(i.World));
            supportVolume = (float)Stl.Volume(supports);
            return partVolume + supportVolume;
        }

        public IEnumerable<TrayItem> AutoPlacement(TaskHelper taskHelper, out int isValid, bool ignoreInputRotScale)
        {
            isValid = Place(ignoreInputRotScale) ? Ok : Failed;
            Report(taskHelper);
            return items.Select(i => i.Item).ToList();
        }

        public IEnumerable<TrayItem> VALMEMEX_AutoPlacement(TaskHelper taskHelper, out int isValid, bool ignoreInputRotScale)
        {
            return AutoPlacement(taskHelper, out isValid, ignoreInputRotScale);
        }

        /// <summary>
        /// Turns each unlocked item to the quarter-turn orientation that best meets the criterion
        /// (least height for MinZ and Flat, least footprint for MaxThrougput, least overhang for
        /// MinSupport; other criteria keep the orientation) and rests it on the platform.
        /// </summary>
        public IEnumerable<TrayItem> AutoRotation(TaskHelper taskHelper, AutoRotationData data, out int isValid)
        {
            isValid = Ok;
            foreach (var item in items.Where(i => !i.Item.IsLocked))
            {
                var center = item.Box.Center;
                var candidates = new[] { Transform.Identity(), Transform.QuarterTurn(0), Transform.QuarterTurn(1) }
                    .Select(turn => Transform.Multiply(Transform.Translation(center.X, center.Y, center.Z),
                        Transform.Multiply(turn, Transform.Multiply(Transform.Translation(-center.X, -center.Y, -center.Z), item.Matrix))))
                    .ToList();
                Func<double[,], double> cost;
                switch (data.RotCriteria)
                {
                    case RotationCriteria.MinZ:
                    case RotationCriteria.Flat:
                        cost = m => item.BoxUnder(m).Size.Z;
                        break;
                    case RotationCriteria.MaxThrougput:
                        cost = m => item.BoxUnder(m).Size.X * item.BoxUnder(m).Size.Y;
                        break;
                    case RotationCriteria.MinSupport:
                        cost = m => item.Overhang(m);
                        break;
                    default:
                        cost = m => 0;
                        break;
                }

                var best = candidates.OrderBy(cost).First();
                var lowest = item.BoxUnder(best).Min.Z;
                item.Place(Transform.Multiply(Transform.Translation(0, 0, -lowest), best), zElevation);
                if (trayZ > 0 && item.Box.Max.Z > trayZ + Eps)
                {
                    isValid = Failed;
                }
            }

            Report(taskHelper);
            return items.Select(i => i.Item).ToList();
        }

        /// <summary>
        /// Anchors are the lowest downward-facing surface points above a grid of SpatialSpacing,
        /// where the surface is steeper than CriticalAng from vertical and off the platform.
        /// </summary>
        public int GetAnchorPoints<TPrinter, TMaterial, TPrint>(out IReadOnlyDictionary<string, List<Point>> anchorPoints, TaskHelper taskHelper,
            AnchorReqData request, Description<TPrinter, TMaterial, TPrint> description)
            where TPrinter : PrinterProfile
            where TMaterial : MaterialProfile
            where TPrint : PrintProfile
        {
            var result = new Dictionary<string, List<Point>>();
            anchorPoints = result;
            var spacing = request.SpatialSpacing > 0 ? request.SpatialSpacing : 5.0;
            var limit = Math.Cos(request.CriticalAng * Math.PI / 180.0);
            foreach (var item in ItemsOf(description))
            {
                if (taskHelper.IsCanceled())
                {
                    return -1;
                }

                var facingDown = item.World.Where(t =>
                {
                    var n = Vec3.Cross(t[1] - t[0], t[2] - t[0]);
                    return n.Length > 0 && -n.Z / n.Length >= limit;
                }).ToList();
                var points = new List<Point>();
                var box = item.Box;
                for (double x = box.Min.X + spacing / 2; x < box.Max.X; x += spacing)
                {
                    for (double y = box.Min.Y + spacing / 2; y < box.Max.Y; y += spacing)
                    {
                        var z = facingDown.Select(t => HeightAt(t, x, y)).Where(h => h.HasValue).Select(h => h.Value).DefaultIfEmpty(double.NaN).Min();
                        if (!double.IsNaN(z) && z > Eps && (request.MaxHeightOfAnchor < 0 || z <= request.MaxHeightOfAnchor))
                        {
                            points.Add(new Point { x = (float)x, y = (float)y, z = (float)z });
                        }
                    }
                }

                result[item.Item.Id] = points;
            }

            Report(taskHelper);
            return Ok;
        }

        /// <summary>
        /// One square column of BodyRad half-width from the platform up to each anchor, written per
        /// item as an STL file in the request's output folder. Anchors higher than
        /// SupportMaxSelfHeightMM stay unsupported; columns outside the tray fail the request.
        /// </summary>
        public int GetSupportStruct<TPrinter, TMaterial, TPrint>(out IReadOnlyDictionary<string, string> stlPathPerItem,
            out IReadOnlyDictionary<string, List<Point>> unsupportedAnchors, TaskHelper taskHelper, SupportReqData request,
            Description<TPrinter, TMaterial, TPrint> description)
            where TPrinter : PrinterProfile
            where TMaterial : MaterialProfile
            where TPrint : PrintProfile
        {
            var paths = new Dictionary<string, string>();
            var unsupported = new Dictionary<string, List<Point>>();
            stlPathPerItem = paths;
            unsupportedAnchors = unsupported;
            var status = Ok;
            foreach (var item in ItemsOf(description))
            {
                if (taskHelper.IsCanceled())
                {
                    return -1;
                }

                if (request.PointsPerItem == null || !request.PointsPerItem.TryGetValue(item.Item.Id, out var anchors))
                {
                    continue;
                }

                var columns = new List<Vec3[]>();
                unsupported[item.Item.Id] = new List<Point>();
                foreach (var anchor in anchors)
                {
                    if (anchor.z > request.SupportMaxSelfHeightMM)
                    {
                        unsupported[item.Item.Id].Add(anchor);
                        continue;
                    }

                    var column = Footprint(new Vec3(anchor.x, anchor.y, 0), new Vec3(anchor.x, anchor.y, anchor.z), request.BodyRad);
                    status = OutsideTray(column) ? Failed : status;
                    columns.AddRange(Stl.BoxTriangles(column));
                }

                paths[item.Item.Id] = WriteGeometry(request.OutputPath, item.Item.Id + "_support.stl", columns);
                supports.AddRange(columns);
            }

            Report(taskHelper);
            return status;
        }

        public int GetRaft(out IReadOnlyDictionary<string, string> raftPerItem, TaskHelper taskHelper, CreateRaftRequest request, Description description)
        {
            return Foundation(out raftPerItem, taskHelper, description, request.ThicknessMM, request.OutputPath, "_raft.stl",
                box => new[] { Grow(box, request.MarginMM, request.ThicknessMM) });
        }

        public int GetBrim(out IReadOnlyDictionary<string, string> brimPerItem, TaskHelper taskHelper, CreateBrimRequest request, Description description)
        {
            return Foundation(out brimPerItem, taskHelper, description, request.ThicknessMM, request.OutputPath, "_brim.stl",
                box => Ring(box, 0, request.MarginMM, request.ThicknessMM));
        }

        public int GetSkirt(out IReadOnlyDictionary<string, string> skirtPerItem, TaskHelper taskHelper, CreateSkirtRequest request, Description description)
        {
            return Foundation(out skirtPerItem, taskHelper, description, request.ThicknessMM, request.OutputPath, "_skirt.stl",
                box => Ring(box, request.MarginMM, request.ThicknessMM, request.ThicknessMM));
        }

        public bool SaveAsUnifiedSTL(TaskHelper taskHelper, string path)
        {
            Stl.Write(path, items.SelectMany(i => i.World).Concat(supports));
            Report(taskHelper);
            return true;
        }

        public bool SaveNoAssemblies(TaskHelper taskHelper, string path)
        {
            Stl.Write(path, items.Where(i => !i.Item.Inside3DPackingAssembly).SelectMany(i => i.World));
            Report(taskHelper);
            return true;
        }

        /// <summary>
        /// Writes the scene as JSON: the tray size and each item with its matrix, mesh files and box.
        /// </summary>
        public bool SaveAsOriginScene(TaskHelper taskHelper, string path)
        {
            var scene = new
            {
                tray = new { x = trayX, y = trayY, z = trayZ },
                zElevation,
                items = items.Select(i => new
                {
                    id = i.Item.Id,
                    name = i.Item.ItemName,
                    files = i.Item.FilePath,
                    matrix = Transform.ToArray(i.Matrix),
                    min = new[] { i.Box.Min.X, i.Box.Min.Y, i.Box.Min.Z },
                    max = new[] { i.Box.Max.X, i.Box.Max.Y, i.Box.Max.Z }
                })
            };
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonConvert.SerializeObject(scene, Formatting.Indented));
            Report(taskHelper);
            return true;
        }

        public void Dispose()
        {
            items.Clear();
            supports.Clear();
            meshCache.Clear();
        }

        private IEnumerable<SceneItem> ItemsOf(ITrayItemsContainer description)
        {
            var ids = new HashSet<string>((description?.TrayItems ?? new List<TrayItem>()).Select(t => t.Id));
            return items.Where(i => ids.Contains(i.Item.Id));
        }

        /// <summary>
        /// Shelf placement: items go in rows from the tray margin, SeparationMM apart, resting on the
        /// platform. Returns false when an item does not fit; that item keeps its place.
        /// </summary>
        private bool Place(bool ignoreInputRotScale)
        {
            var allFit = true;
            double x = margin, y = margin, rowDepth = 0;
            foreach (var item in items)
            {
                var matrix = item.Matrix;
                if (ignoreInputRotScale)
                {
                    matrix = Transform.Identity();
                }

                var box = item.BoxUnder(matrix);
                var size = box.Size;
                if (trayX > 0 && x + size.X > trayX - margin + Eps && x > margin)
                {
                    x = margin;
                    y += rowDepth + separation;
                    rowDepth = 0;
                }

                if (trayX > 0 && trayY > 0 && (x + size.X > trayX - margin + Eps || y + size.Y > trayY - margin + Eps))
                {
                    allFit = false;
                    continue;
                }

                item.Place(Transform.Multiply(Transform.Translation(x - box.Min.X, y - box.Min.Y, -box.Min.Z), matrix), zElevation);
                x += size.X + separation;
                rowDepth = Math.Max(rowDepth, size.Y);
            }

            return allFit;
        }

        private int Foundation(out IReadOnlyDictionary<string, string> pathPerItem, TaskHelper taskHelper, Description description,
            double thickness, string outputPath, string suffix, Func<Box, IEnumerable<Box>> shape)
        {
            var paths = new Dictionary<string, string>();
            pathPerItem = paths;
            if (thickness <= 0)
            {
                return Failed;
            }

            var status = Ok;
            foreach (var item in ItemsOf(description))
            {
                var boxes = shape(item.Box).ToList();
                status = boxes.Any(OutsideTray) ? Failed : status;
                paths[item.Item.Id] = WriteGeometry(outputPath, item.Item.Id + suffix, boxes.SelectMany(Stl.BoxTriangles));
            }

            Report(taskHelper);
            return status;
        }

        private static Box Footprint(Vec3 bottom, Vec3 top, double halfWidth)
        {
            return Box.Empty.Add(new Vec3(bottom.X - halfWidth, bottom.Y - halfWidth, bottom.Z)).Add(new Vec3(top.X + halfWidth, top.Y + halfWidth, top.Z));
        }

        private static Box Grow(Box box, double by, double height)
        {
            return Box.Empty.Add(new Vec3(box.Min.X - by, box.Min.Y - by, 0)).Add(new Vec3(box.Max.X + by, box.Max.Y + by, height));
        }

        /// <summary>
        /// A square ring around the item's footprint, from gap to gap + width away from it.
        /// </summary>
        private static IEnumerable<Box> Ring(Box box, double gap, double width, double height)
        {
            var inner = Grow(box, gap, height);
            var outer = Grow(box, gap + width, height);
            yield return Box.Empty.Add(outer.Min).Add(new Vec3(outer.Max.X, inner.Min.Y, height));
            yield return Box.Empty.Add(new Vec3(outer.Min.X, inner.Max.Y, 0)).Add(outer.Max);
            yield return Box.Empty.Add(new Vec3(outer.Min.X, inner.Min.Y, 0)).Add(new Vec3(inner.Min.X, inner.Max.Y, height));
            yield return Box.Empty.Add(new Vec3(inner.Max.X, inner.Min.Y, 0)).Add(new Vec3(outer.Max.X, inner.Max.Y, height));
        }

        private bool OutsideTray(Box box)
        {
            return trayX > 0 && trayY > 0 && (box.Min.X < -Eps || box.Min.Y < -Eps || box.Max.X > trayX + Eps || box.Max.Y > trayY + Eps);
        }

        private static string WriteGeometry(string outputPath, string fileName, IEnumerable<Vec3[]> triangles)
        {
            var folder = string.IsNullOrEmpty(outputPath) ? Path.GetTempPath() : outputPath;
            var path = Path.Combine(folder, fileName);
            Stl.Write(path, triangles);
            return path;
        }

        /// <summary>
        /// Height of the triangle's plane above (x, y), or null when (x, y) is outside it.
        /// </summary>
        private static double? HeightAt(Vec3[] t, double x, double y)
        {
            var d = (t[1].Y - t[2].Y) * (t[0].X - t[2].X) + (t[2].X - t[1].X) * (t[0].Y - t[2].Y);
            if (Math.Abs(d) < Eps)
            {
                return null;
            }

            var a = ((t[1].Y - t[2].Y) * (x - t[2].X) + (t[2].X - t[1].X) * (y - t[2].Y)) / d;
            var b = ((t[2].Y - t[0].Y) * (x - t[2].X) + (t[0].X - t[2].X) * (y - t[2].Y)) / d;
            var c = 1 - a - b;
            if (a < -Eps || b < -Eps || c < -Eps)
            {
                return null;
            }

            return a * t[0].Z + b * t[1].Z + c * t[2].Z;
        }

        private static void Report(TaskHelper taskHelper)
        {
            taskHelper?.ReportFloatProgressHandler?.Invoke(0, 1.0f);
        }

        private class SceneItem
        {
            public TrayItem Item;
            public List<Vec3[]> Local;
            public double[,] Matrix;
            public List<Vec3[]> World;
            public Box Box;

            /// <summary>
            /// Sets the item's matrix (also on the tray item) and its triangles in tray space.
            /// </summary>
            public void Place(double[,] matrix, double zElevation)
            {
                Matrix = matrix;
                Item.Matrix = Transform.ToArray(matrix);
                var lifted = Transform.Multiply(Transform.Translation(0, 0, zElevation), matrix);
                World = Local.Select(t => Transform.Apply(lifted, Scale(t))).ToList();
                Box = Box.Of(World);
            }

            public Box BoxUnder(double[,] matrix)
            {
                return Box.Of(Local.Select(t => Transform.Apply(matrix, Scale(t))));
            }

            /// <summary>
            /// Area of the downward-facing surface under the given matrix.
            /// </summary>
            public double Overhang(double[,] matrix)
            {
                return Local.Select(t => Transform.Apply(matrix, Scale(t)))
                    .Select(t => Vec3.Cross(t[1] - t[0], t[2] - t[0]))
                    .Where(n => n.Z < 0)
                    .Sum(n => -n.Z / 2);
            }

            private Vec3[] Scale(Vec3[] t)
            {
                var s = Item.ScaleV;
                if (s == null || s.Length < 3)
                {
                    return t;
                }

                return t.Select(v => new Vec3(v.X * s[0], v.Y * s[1], v.Z * s[2])).ToArray();
            }
        }
    }
}
