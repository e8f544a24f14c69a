// Stand-in for peldenor.dll, the native slicing engine: the entry points its wrapper imports, reached through libpeldenor.so.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Telnedex.Model;

namespace StandIn
{
    /// <summary>
    /// Hands the native loader a function for each entry point. Strings are UTF-16 pointers and
    /// bools four bytes, as the wrapper marshals them; handles are GC handles.
    /// </summary>
    public static class Exports
    {
        private class Info
        {
            public JobFile Job;
        }

        #region entry point signatures
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr Create3Fn(IntPtr a, IntPtr b, IntPtr c);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void HandleFn(IntPtr handle);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr CreateCmbInfoFn(IntPtr path, IntPtr err, IntPtr proto, IntPtr count);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate bool BoolFieldFn(IntPtr info);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr PtrFieldFn(IntPtr info);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void StringFieldFn(IntPtr info, IntPtr buffer);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate double DoubleFieldFn(IntPtr info);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int IntFieldFn(IntPtr info);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate float FloatFieldFn(IntPtr info);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void ArrayFieldFn(IntPtr info, IntPtr count, IntPtr data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void ExtruderDetailsFn(IntPtr info, int index, IntPtr sliceHeight, IntPtr tip, IntPtr materialId, IntPtr temperatureOffset);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void ContoursFn(IntPtr info, IntPtr numContours, IntPtr counts, IntPtr numPoints, IntPtr points);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr CreateFn();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void AddPlacementFn(IntPtr pack, IntPtr path, double offsetX, double offsetY, double rotationInZ, double deltaX, double deltaY);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr CreateValidationFn(IntPtr app, IntPtr pack, double envelopeX, double envelopeY, double gutter);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void ValidateFn(IntPtr operation, IntPtr count, IntPtr pairs);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr CreateMergeOptionsFn(IntPtr modelerType, IntPtr jobFilename, IntPtr comment, IntPtr cmbVersion,
            int mergeMethod, bool estimateOnly, int zPausesCount, IntPtr zPauses, bool confidential, IntPtr userId, bool cmbLock, IntPtr serialNumber,
            IntPtr controllerVersion, double segmentLength, IntPtr units, IntPtr buildMode, IntPtr outputFile);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void AddImageFn(IntPtr operation, int type, int content, int width, int height, IntPtr name, int byteCount, IntPtr data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void MergeFn(IntPtr operation, IntPtr configPath, bool directConfig, IntPtr proto, IntPtr count);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int GenerateFn(IntPtr app, IntPtr user, IntPtr prm, int operation, IntPtr stl, IntPtr jobPath, IntPtr jobName,
            bool unitsMM, bool noisy, bool logState, int initialStage, IntPtr insightError, IntPtr proto, IntPtr count);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int GetSlicesFn(IntPtr app, IntPtr prm, IntPtr operations, int count, IntPtr stl, IntPtr jobPath, IntPtr jobName,
            bool unitsMM, bool noisy, bool logState, IntPtr proto, IntPtr protoCount);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int TowerBaseFn(IntPtr app, IntPtr prm, double height, IntPtr output);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int OrientSupportFn(IntPtr app, IntPtr stl, bool unitsMM, double angle, IntPtr rows, double x, double y, double z);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int OrientFn(IntPtr app, IntPtr stl, bool unitsMM, IntPtr rows);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int OrientEnvelopeFn(IntPtr app, IntPtr stl, bool unitsMM, IntPtr rows, double x, double y, double z);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int PathArraysFn(IntPtr app, IntPtr path, IntPtr count, IntPtr values);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int ReadMovesFn(IntPtr app, IntPtr path, IntPtr layer, IntPtr move, IntPtr toolpath);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void IntArgFn(int value);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void FlagsFn(IntPtr flags, int maxLayers);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int FindChangeFn(IntPtr app, IntPtr change, IntPtr path, IntPtr zFirst, IntPtr zSecond, IntPtr zShrink,
            IntPtr beadArea, bool fullHeight, int maxLayers);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int TowerNameFn(IntPtr app, int towerType, IntPtr suffix, IntPtr name);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int MakeTowerFn(IntPtr app, IntPtr template, IntPtr output, int numLayers, int upperLayer, double zHeight,
            double zFirst, double zSecond, double zShrink, double beadArea, int towerType, int towerHeight, int numSupportFirstLayers, bool supportOnEveryLayer,
            int towerSupportHeight, IntPtr proto, IntPtr count);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int MakeMultiTowerFn(IntPtr app, IntPtr prm, IntPtr files, int count, int towerHeightType, IntPtr output, IntPtr proto, IntPtr protoCount);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int ExtrudersFn(IntPtr app, IntPtr files, int count, IntPtr compatible, IntPtr extruders);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void PasswordFn(IntPtr buffer, int length);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate bool JsonFn(IntPtr path);
        #endregion

        /// <summary>Capacity of the wrapper's buffers for header text: the comment's, and the others'.</summary>
        private const int CommentCapacity = 500, FieldCapacity = 100, TipCapacity = 16, PathCapacity = 4096;

        private static readonly List<Delegate> Kept = new List<Delegate>();
        private static readonly Dictionary<string, Delegate> EntryPoints = new Dictionary<string, Delegate>();

        public static IntPtr Resolve(string name)
        {
            lock (EntryPoints)
            {
                if (EntryPoints.Count == 0)
                {
                    Register();
                }
                if (!EntryPoints.TryGetValue(name, out var function))
                {
                    return IntPtr.Zero;
                }
                Kept.Add(function);
                return Marshal.GetFunctionPointerForDelegate(function);
            }
        }

        private static Application App(IntPtr handle) => Native.Target<Application>(handle);

        private static JobFile Job(IntPtr info) => Native.Target<Info>(info)?.Job ?? new JobFile();

        private static void Text(string name, Func<JobFile, string> field, int capacity = FieldCapacity)
        {
            EntryPoints[name] = new StringFieldFn((info, buffer) => Native.WriteStr(buffer, capacity, field(Job(info))));
        }

        private static void Number(string name, Func<JobFile, double> field)
        {
            EntryPoints[name] = new DoubleFieldFn(info => field(Job(info)));
        }

        private static void Whole(string name, Func<JobFile, int> field)
        {
            EntryPoints[name] = new IntFieldFn(info => field(Job(info)));
        }

        private static void Float(string name, Func<JobFile, float> field)
        {
            EntryPoints[name] = new FloatFieldFn(info => field(Job(info)));
        }

        private static void Register()
        {
            EntryPoints["createApplication"] = new Create3Fn((progress, message, error) => Native.NewHandle(new Application(progress, message, error)));
            EntryPoints["interruptApplication"] = new HandleFn(app => App(app)?.Interrupt());
            EntryPoints["resetApplicationInterrupt"] = new HandleFn(app => App(app)?.ResetInterrupt());
            EntryPoints["deleteApplication"] = new HandleFn(Native.FreeHandle);

            EntryPoints["createCmbInfo"] = new CreateCmbInfoFn((path, err, proto, count) =>
            {
                var response = new GetCmbInfoResponse();
                var job = JobReader.Open(Native.Str(path), response, out var error);
                Native.WriteInt(err, error);
                Native.Reply(response, proto, count);
                return Native.NewHandle(new Info { Job = job });
            });
            EntryPoints["deleteCmbInfo"] = new HandleFn(Native.FreeHandle);
            foreach (var name in new[] { "isTClass", "isPClass", "isSClass", "isMClass", "isDClass", "usesMMCEstimator", "usesSPMCEstimator" })
            {
                EntryPoints[name] = new BoolFieldFn(info => false);
            }
            EntryPoints["packString"] = new PtrFieldFn(info => Marshal.StringToBSTR(Job(info).PackString));
            Text("comment", j => j.Comment, CommentCapacity);
            Text("machineType", j => j.MachineType);
            Text("partMaterial", j => j.PartMaterial);
            Text("partTip", j => j.PartTip);
            Text("partTipLabel", j => j.PartTip);
            Text("supportMaterial", j => j.SupportMaterial);
            Text("supportTip", j => j.SupportTip);
            Text("supportTipLabel", j => j.SupportTip);
            Text("color", j => j.Color);
            Text("buildVersion", j => j.BuildVersion);
            Text("buildMode", j => j.BuildMode);
            Text("partBuildStyle", j => j.PartBuildStyle);
            Text("guid", j => j.Guid);
            Text("userName", j => j.UserName);
            Text("ctrlrVersion", j => j.ControllerVersion);
            Text("mdlrSerialNum", j => j.ModelerSerialNumber);
            Text("userDefinedString1", j => "");
            Text("userDefinedString2", j => "");
            Text("userDefinedString3", j => "");
            Number("sliceHeight", j => j.SliceHeight);
            Number("timeEstimate", j => j.TimeEstimate());
            Number("partVolume", j => j.Volume(JobFile.Model));
            Number("supportVolume", j => j.Volume(JobFile.Support));
            Number("xShrink", j => j.Shrink[0]);
            Number("yShrink", j => j.Shrink[1]);
            Number("zShrink", j => j.Shrink[2]);
            Number("xShift", j => j.Shift[0]);
            Number("yShift", j => j.Shift[1]);
            Number("zShift", j => j.Shift[2]);
            Whole("majorVersion", j => j.MajorVersion);
            Whole("minorVersion", j => j.MinorVersion);
            Whole("confidential", j => j.Confidential ? 1 : 0);
            Whole("cmbLock", j => j.Locked ? 1 : 0);
            Whole("hasVarWidth", j => j.VariableWidth ? 1 : 0);
            Whole("towerType", j => j.TowerType);
            Whole("numLayers", j => j.Layers.Count);
            Whole("slicerType", j => j.SlicerType);
            Whole("topMaterialChangeLayer", j => j.TopMaterialChangeLayer());
            Whole("userDefinedInt1", j => 0);
            Whole("userDefinedInt2", j => 0);
            Whole("userDefinedInt3", j => 0);
            Whole("numExtruders", j => j.Extruders.Count);
            Float("ovenTempOffset", j => j.OvenTempOffset);
            Float("timeEstExtrusion", j => (float)j.TimeEstimate());
            Float("timeEstGlueless", j => 0);
            Float("timeEstSwap", j => 0);
            Float("userDefinedFloat1", j => (float)j.Volume(JobFile.Model));
            Float("userDefinedFloat2", j => 0);
            Float("userDefinedFloat3", j => 0);
            EntryPoints["boundingBox"] = new StringFieldFn((info, box) =>
            {
                var b = Job(info).BoundingBox();
                Marshal.Copy(new[] { b[0, 0], b[0, 1], b[0, 2], b[1, 0], b[1, 1], b[1, 2] }, 0, box, 6);
            });
            EntryPoints["sliceHeights"] = new ArrayFieldFn((info, count, data) =>
            {
                var heights = Job(info).Layers.Select(l => (float)l.Thickness).Distinct().ToArray();
                Native.WriteInt(count, heights.Length);
                Native.WritePtr(data, Native.Alloc(heights));
            });
            EntryPoints["extruderVolumes"] = new ArrayFieldFn((info, count, data) =>
            {
                var job = Job(info);
                var volumes = job.Extruders.Select((e, i) => (float)job.Volume(i)).ToArray();
                Native.WriteInt(count, volumes.Length);
                Native.WritePtr(data, Native.Alloc(volumes));
            });
            EntryPoints["getExtruderDetails"] = new ExtruderDetailsFn((info, index, sliceHeight, tip, materialId, temperatureOffset) =>
            {
                var extruders = Job(info).Extruders;
                if (index < 0 || index >= extruders.Count)
                {
                    return;
                }
                Marshal.Copy(new[] { extruders[index].SliceHeight }, 0, sliceHeight, 1);
                Native.WriteStr(tip, TipCapacity, extruders[index].Tip);
                Native.WriteInt(materialId, extruders[index].MaterialId);
                Marshal.Copy(new[] { extruders[index].TemperatureOffset }, 0, temperatureOffset, 1);
            });
            EntryPoints["contours"] = new ContoursFn((info, numContours, counts, numPoints, points) =>
            {
                var silhouette = Job(info).Silhouette();
                Native.WriteInt(numContours, 1);
                Native.WritePtr(counts, Native.Alloc(new[] { silhouette.Count }));
                Native.WriteInt(numPoints, silhouette.Count);
                Native.WritePtr(points, Native.Alloc(silhouette.SelectMany(p => new[] { (float)p[0], (float)p[1] }).ToArray()));
            });

            EntryPoints["createPack"] = new CreateFn(() => Native.NewHandle(new Pack()));
            EntryPoints["addPlacementInfo"] = new AddPlacementFn((pack, path, offsetX, offsetY, rotationInZ, deltaX, deltaY) =>
                Native.Target<Pack>(pack).Placements.Add(new Placement
                {
                    Path = Native.Str(path), OffsetX = offsetX, OffsetY = offsetY, RotationInZ = rotationInZ, DeltaX = deltaX, DeltaY = deltaY
                }));
            EntryPoints["deletePack"] = new HandleFn(Native.FreeHandle);
            EntryPoints["createValidationOperation"] = new CreateValidationFn((app, pack, envelopeX, envelopeY, gutter) =>
                Native.NewHandle(new ValidationOperation { Pack = Native.Target<Pack>(pack), EnvelopeX = envelopeX, EnvelopeY = envelopeY, Gutter = gutter }));
            EntryPoints["deleteValidationOperation"] = new HandleFn(Native.FreeHandle);
            EntryPoints["validateSilhouettes"] = new ValidateFn((operation, count, pairs) =>
            {
                int[] conflicts;
                try
                {
                    conflicts = Native.Target<ValidationOperation>(operation).Conflicts();
                }
                catch (Exception)
                {
                    conflicts = new int[0];
                }
                Native.WriteInt(count, conflicts.Length / 2);
                Native.WritePtr(pairs, conflicts.Length > 0 ? Native.Alloc(conflicts) : IntPtr.Zero);
            });
            EntryPoints["createMergeOptions"] = new CreateMergeOptionsFn((modelerType, jobFilename, comment, cmbVersion, mergeMethod, estimateOnly, zPausesCount, zPauses,
                confidential, userId, cmbLock, serialNumber, controllerVersion, segmentLength, units, buildMode, outputFile) =>
            {
                var pauses = new int[Math.Max(0, zPausesCount)];
                if (pauses.Length > 0)
                {
                    Marshal.Copy(zPauses, pauses, 0, pauses.Length);
                }
                return Native.NewHandle(new MergeOptions
                {
                    ModelerType = Native.Str(modelerType), JobFilename = Native.Str(jobFilename), Comment = Native.Str(comment),
                    CmbVersion = Native.Str(cmbVersion), MergeMethod = mergeMethod, EstimateOnly = estimateOnly, ZPauses = pauses,
                    Confidential = confidential, UserId = Native.Str(userId), Locked = cmbLock, ModelerSerialNumber = Native.Str(serialNumber),
                    ControllerVersion = Native.Str(controllerVersion), SimulationSegmentLength = segmentLength, SimulationUnits = Native.Str(units),
                    SimulationBuildMode = Native.Str(buildMode), SimulationOutputFile = Native.Str(outputFile)
                });
            });
            EntryPoints["deleteMergeOptions"] = new HandleFn(Native.FreeHandle);
            EntryPoints["createMergeOperation"] = new Create3Fn((app, pack, options) =>
                Native.NewHandle(new MergeOperation { App = App(app), Pack = Native.Target<Pack>(pack), Options = Native.Target<MergeOptions>(options) }));
            EntryPoints["addImage"] = new AddImageFn((operation, type, content, width, height, name, byteCount, data) =>
            {
                var bytes = new byte[Math.Max(0, byteCount)];
                Marshal.Copy(data, bytes, 0, bytes.Length);
                Native.Target<MergeOperation>(operation).Images.Add(new JobFile.Image
                {
                    Type = type, Content = content, Width = width, Height = height, Name = Native.Str(name), Data = bytes
                });
            });
            EntryPoints["merge"] = new MergeFn((operation, configPath, directConfig, proto, count) =>
                Native.Reply(Native.Target<MergeOperation>(operation).Merge(), proto, count));
            EntryPoints["deleteMergeOperation"] = new HandleFn(Native.FreeHandle);

            EntryPoints["generate"] = new GenerateFn((app, user, prm, operation, stl, jobPath, jobName, unitsMM, noisy, logState, initialStage, insightError, proto, count) =>
            {
                var response = new GenerateCmbResponse();
                int result;
                try
                {
                    result = Generator.Generate(App(app), Native.Str(user), Native.Str(prm), operation, Native.Str(stl), Native.Str(jobPath), Native.Str(jobName), unitsMM, response);
                }
                catch (Exception e)
                {
                    App(app).Error(e.Message);
                    response.diagnostic_info.Add(Generator.Failure(DiagnosticInfoErrorCategory.ERROR_CATEGORY_SLICE, DiagnosticInfoStatusCode.ERROR_GENERIC, e.Message));
                    result = -1;
                }
                Native.WritePtr(insightError, IntPtr.Zero);
                Native.Reply(response, proto, count);
                return result;
            });
            EntryPoints["getSlices"] = new GetSlicesFn((app, prm, operations, operationCount, stl, jobPath, jobName, unitsMM, noisy, logState, proto, count) =>
            {
                var ops = new int[Math.Max(0, operationCount)];
                if (ops.Length > 0)
                {
                    Marshal.Copy(operations, ops, 0, ops.Length);
                }
                var response = new GenerateSlicesResponse();
                int result;
                try
                {
                    result = Generator.GetSlices(App(app), Native.Str(prm), ops, Native.Str(stl), Native.Str(jobPath), Native.Str(jobName), unitsMM, response);
                }
                catch (Exception e)
                {
                    App(app).Error(e.Message);
                    response.diagnostic_info.Add(Generator.Failure(DiagnosticInfoErrorCategory.ERROR_CATEGORY_SLICE, DiagnosticInfoStatusCode.ERROR_GENERIC, e.Message));
                    result = -1;
                }
                Native.Reply(response, proto, count);
                return result;
            });
            EntryPoints["generateMultiextruderTowerBaseStl"] = new TowerBaseFn((app, prm, height, output) => Towers.TowerBaseStl(Native.Str(prm), height, Native.Str(output)));
            EntryPoints["minimumSupportVolume"] = new OrientSupportFn((app, stl, unitsMM, angle, rows, x, y, z) =>
                Orientation.Find(Orientation.Search.MinimumSupport, Native.Str(stl), unitsMM, angle, rows, null));
            EntryPoints["maximumHorizontalArea"] = new OrientFn((app, stl, unitsMM, rows) =>
                Orientation.Find(Orientation.Search.MaximumHorizontalArea, Native.Str(stl), unitsMM, 0, rows, null));
            EntryPoints["bestPartFinish"] = new OrientFn((app, stl, unitsMM, rows) =>
                Orientation.Find(Orientation.Search.BestPartFinish, Native.Str(stl), unitsMM, 0, rows, null));
            EntryPoints["autoFitEnvelope"] = new OrientEnvelopeFn((app, stl, unitsMM, rows, x, y, z) =>
                Orientation.Find(Orientation.Search.FitEnvelope, Native.Str(stl), unitsMM, 0, rows, new[] { x, y, z }));
            EntryPoints["dimensionalAccuracy"] = new OrientEnvelopeFn((app, stl, unitsMM, rows, x, y, z) =>
                Orientation.Find(Orientation.Search.DimensionalAccuracy, Native.Str(stl), unitsMM, 0, rows, new[] { x, y, z }));
            EntryPoints["getCmbZPauses"] = new PathArraysFn((app, path, count, pauses) =>
            {
                try
                {
                    var zPauses = JobFile.Load(Native.Str(path)).ZPauses.ToArray();
                    Native.WriteInt(count, zPauses.Length);
                    Native.WritePtr(pauses, zPauses.Length > 0 ? Native.Alloc(zPauses) : IntPtr.Zero);
                    return 0;
                }
                catch (Exception)
                {
                    return -1;
                }
            });
            EntryPoints["readCmbMoves"] = new ReadMovesFn((app, path, layer, move, toolpath) => JobReader.ReadMoves(Native.Str(path), layer, move, toolpath));

            EntryPoints["initLayerMaterialsChar"] = new IntArgFn(Towers.InitMaterials);
            EntryPoints["initLayerHeightsChar"] = new IntArgFn(Towers.InitHeights);
            EntryPoints["getLayerMaterialFlags"] = new FlagsFn((flags, maxLayers) => Native.WritePtr(flags, Towers.GetFlags(maxLayers)));
            EntryPoints["setLayerMaterialFlags"] = new FlagsFn(Towers.SetFlags);
            EntryPoints["findTopMaterialChangeFromCmb"] = new FindChangeFn((app, change, path, zFirst, zSecond, zShrink, beadArea, fullHeight, maxLayers) =>
                Towers.FindTopMaterialChange(Native.Str(path), change, zFirst, zSecond, zShrink, beadArea, fullHeight, maxLayers));
            EntryPoints["makeSacrificeCMBName"] = new TowerNameFn((app, towerType, suffix, name) =>
            {
                Native.WriteStr(name, PathCapacity, Towers.TowerName(towerType, Native.Str(suffix)));
                return 0;
            });
            EntryPoints["makeSacrificeTowerCMB"] = new MakeTowerFn((app, template, output, numLayers, upperLayer, zHeight, zFirst, zSecond, zShrink, beadArea,
                towerType, towerHeight, numSupportFirstLayers, supportOnEveryLayer, towerSupportHeight, proto, count) =>
            {
                var response = new GeneratePurgePartResponse();
                var result = Towers.MakeTower(Native.Str(template), Native.Str(output), numLayers, zHeight, zFirst, zSecond, towerType, numSupportFirstLayers, supportOnEveryLayer, response);
                Native.Reply(response, proto, count);
                return result;
            });
            EntryPoints["makeMultiExtruderTowerCmb"] = new MakeMultiTowerFn((app, prm, files, fileCount, towerHeightType, output, proto, count) =>
            {
                var response = new GeneratePurgePartResponse();
                var result = Towers.MakeMultiExtruderTower(Native.Str(prm), Native.StrArray(files, fileCount), towerHeightType, Native.Str(output), response);
                Native.Reply(response, proto, count);
                return result;
            });
            EntryPoints["getCompatibilityAndExtruders"] = new ExtrudersFn((app, files, fileCount, compatible, extruders) =>
                Towers.Extruders(Native.StrArray(files, fileCount), compatible, extruders));

            // The stand-in holds no printer update password, so it hands out an empty one.
            EntryPoints["updatePassword"] = new PasswordFn((buffer, length) => Native.WriteStr(buffer, length, ""));
            EntryPoints["GetAllMaterialsJson"] = new JsonFn(path => Catalogue.WriteMaterials(Native.Str(path)));
            EntryPoints["GetPrinterFamiliesJson"] = new JsonFn(path => Catalogue.WriteFamilies(Native.Str(path)));
        }
    }
}
