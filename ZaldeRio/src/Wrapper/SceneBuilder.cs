using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks; 
using System.Diagnostics;
using OriginSceneClr;
using TrayData;
using System.ComponentModel.DataAnnotations;
using System.Threading;
using Common.Shared;
using Common.LoggerWrapper;

namespace ZaldeRio.Wrapper
{

    /// <summary>
    /// Class that encapsulates tray design basic logic operations regardless of TrayDescription type.
    /// </summary> 
    public abstract class SceneBuilder<TrayDescriptionType> : IDisposable
    {
        protected OriginSceneBridge scene;

        #region Abstract Methods

        /// <summary>
        /// Gets the anchor points generated for each item, based on upper plate and bottom plate dimentions (as given in Print Profile)
        /// and individual item dimencions and location (as given in Tray profile)
        /// 
        /// Return value: <0 - exception thrown, 0 - anchors are valid, >0 - anchors are not valid (specific error code)
        /// </summary> 
        protected abstract Tuple<int, IReadOnlyDictionary<string, List<Point>>> GetAnchorPoints(TaskHelper taskHelper, AnchorReqData ReqData, TrayDescriptionType trayDescription);

        /// <summary>
        /// Gets a Map between itemID to an stl file.
        /// 
        /// Return value: (spillover, <itemID, item stl as string>), spillover - <0 - exception, 0 - not going to spill, >0 specific error
        /// </summary> 
        protected abstract Tuple<int, IReadOnlyDictionary<string, string>, IReadOnlyDictionary<string, List<Point>>> GetSupportStruct(TaskHelper taskHelper, SupportReqData ReqData, TrayDescriptionType trayDescription);

        /// <summary>
        /// Gets the raft (if requested), based on upper plate and bottom plate dimentions (as given in Print Profile)        
        /// 
        /// Return value: (status, raft stl as string). status: <0 - exception thrown, 0 - raft ok/not needed, >0 - raft is spilling (error id)
        /// </summary> 
        protected abstract Tuple<int, IReadOnlyDictionary<string, string>> GetRaft(TaskHelper taskHelper, CreateRaftRequest request, Description trayDescription);

        /// <summary>
        /// Gets the brim for each item (if requested), based on upper plate and bottom plate dimentions (as given in Print Profile)        
        /// 
        /// Return value: (status, brim stl as string). status: <0 - exception thrown, 0 - brim ok/not needed, >0 - brim is spilling (error id)
        /// </summary> 
        protected abstract Tuple<int, IReadOnlyDictionary<string, string>> GetBrim(TaskHelper taskHelper, CreateBrimRequest request, Description trayDescription);


        /// <summary>
        /// Gets the skirt (if requested) - like brim, but is calculated in a different way.
        /// 
        /// Return value: (status, skirt stl as string). status: <0 - exception thrown, 0 - brim ok/not needed, >0 - brim is spilling (error id)
        /// </summary> 
        protected abstract Tuple<int, IReadOnlyDictionary<string, string>> GetSkirt(TaskHelper taskHelper, CreateSkirtRequest request, Description trayDescription); 
        #endregion

        #region Constructor, Initialization

        public SceneBuilder(TrayDescriptionType trayDescription, TaskHelper taskHelper)
        {
            this.trayDescription = trayDescription;
            this.taskHelper = taskHelper;

            this.scene = new OriginSceneBridge();

            // Blocks the calling thread until the scene is built, so a constructed object always
            // holds a built scene or the constructor throws. If the task is cancelled, .Result
            // throws an AggregateException instead of returning false.
            bool buildSuccess = this.BuildSceneAsync(trayDescription, taskHelper).Result;
            if (!buildSuccess)
                throw new Exception("Failed to initialize scene! aborting...");
        }

        /// <summary>
        /// Asynchronously builds the scene from descriptio
        /// </summary> 
        public async Task<bool> BuildSceneAsync(TrayDescriptionType trayDescription, TaskHelper taskHelper)
        {
            return await Task.Run(() =>
            {
                var result = this.BuildScene(trayDescription, taskHelper);

                // The token is checked again after the build because the engine call itself may
                // run to the end even when cancellation was requested meanwhile. The result of a
                // cancelled run is thrown away rather than returned.
                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();

                return result;
            },
            taskHelper.CancellationTokenSource.Token);
        }

        protected abstract bool BuildScene(TrayDescriptionType trayDescription, TaskHelper taskHelper);

        /// <summary>
        /// Updates the scene from description (Only supports specific attributes - see specific class documentation)
        /// </summary> 
        public abstract bool UpdateScene(TrayDescriptionType trayDescription, TaskHelper taskHelper);

        /// <summary>
        /// Stored at construction but read nowhere in the shown code. Operations take the
        /// description and helper as arguments instead.
        /// </summary>
        private TrayDescriptionType trayDescription { get; set; }
        private TaskHelper taskHelper { get; set; }

        /// <summary>
        /// Asynchronously saves the scene without assemblies
        /// </summary> 
        public async Task<bool> SaveNoAssembliesAsync(TrayDescriptionType trayDescription, TaskHelper taskHelper, string path)
        {
            return await Task.Run(() =>
            {
                return this.SaveNoAssemblies(taskHelper, path);
            },
            taskHelper.CancellationTokenSource.Token);
        }
        #endregion

        #region Scene Operations

        /// <summary>
        /// Gets the anchor points generated for each item, based on upper plate and bottom plate dimentions (as given in Print Profile)
        /// and individual item dimencions and location (as given in Tray profile)
        /// 
        /// Return value: <0 - exception thrown, 0 - anchors are valid, >0 - anchors are not valid (specific error code)
        /// </summary> 
        public async Task<Tuple<int, IReadOnlyDictionary<string, List<Point>>>> GetAnchorPointsAsync(TaskHelper taskHelper, AnchorReqData ReqData, TrayDescriptionType trayDescription)
        {
            return await Task.Run(() =>
            {
                var result = GetAnchorPoints(taskHelper, ReqData, trayDescription);

                // Same pattern as the build: a result finished after cancellation is discarded,
                // and the awaiting caller sees an OperationCanceledException.
                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();

                return result;
            },
            taskHelper.CancellationTokenSource.Token);
        }

        /// <summary>
        /// Gets a Map between itemID to an stl file.
        /// 
        /// Return value: (spillover, <itemID, item stl as string>), spillover - <0 - exception, 0 - not going to spill, >0 specific error
        /// </summary> 
        public async Task<Tuple<int, IReadOnlyDictionary<string, string>, IReadOnlyDictionary<string, List<Point>>>> GetSupportStructAsync(TaskHelper taskHelper, SupportReqData ReqData, TrayDescriptionType trayDescription)
        {
            return await Task.Run(() =>
            {
                var result = GetSupportStruct(taskHelper, ReqData, trayDescription);

                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();

                return result;
            },
            taskHelper.CancellationTokenSource.Token);
        }

        /// <summary>
        /// Gets the raft (if requested), based on upper plate and bottom plate dimentions (as given in Print Profile)        
        /// 
        /// Return value: (status, raft stl as string). status: <0 - exception thrown, 0 - raft ok/not needed, >0 - raft is spilling (error id)
        /// </summary>
        public async Task<Tuple<int, IReadOnlyDictionary<string, string>>> GetRaftAsync(TaskHelper taskHelper, CreateRaftRequest request, Description trayDescription)
        {
            return await Task.Run(() =>
            {
                var result =  GetRaft(taskHelper, request, trayDescription);

                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();

                return result;
            }, 
            taskHelper.CancellationTokenSource.Token);
        }

        /// <summary>
        /// Gets the brim for each item (if requested), based on upper plate and bottom plate dimentions (as given in Print Profile)        
        /// 
        /// Return value: (status, brim stl as string). status: <0 - exception thrown, 0 - brim ok/not needed, >0 - brim is spilling (error id)
        /// </summary> 
        public async Task<Tuple<int, IReadOnlyDictionary<string, string>>> GetBrimAsync(TaskHelper taskHelper, CreateBrimRequest request, Description trayDescription)
        {
            return await Task.Run(() =>
            {
                var result = GetBrim(taskHelper, request, trayDescription);

                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();

                return result;
            },
            taskHelper.CancellationTokenSource.Token);
        }

        /// <summary>
        /// Gets the skirt (if requested)  - like brim, but is calculated in a different way.
        /// 
        /// Return value: (status, skirt stl as string). status: <0 - exception thrown, 0 - brim ok/not needed, >0 - brim is spilling (error id)
        /// </summary> 
        public async Task<Tuple<int, IReadOnlyDictionary<string, string>>> GetSkirtAsync(TaskHelper taskHelper, CreateSkirtRequest request, Description trayDescription)
        {
            return await Task.Run(() =>
            {
                var result = GetSkirt(taskHelper, request, trayDescription);

                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();

                return result;
            },
            taskHelper.CancellationTokenSource.Token);
        }

        /// <summary>
        /// Validates a an existing tray.
        /// 
        /// Return value: (status, per item validation results) . status: <0 - exception was thrown, 0 - OK!, >0 - error code..  
        /// Per item validation may be OK, or not. 
        /// </summary> 
        public async Task<Tuple<int, IReadOnlyDictionary<string, ValidationType>>> ValidateTrayAsync(TaskHelper taskHelper)
        {
            return await Task.Run(() =>
            {
                var result = ValidateTray(taskHelper);

                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();

                return result;
            },
            taskHelper.CancellationTokenSource.Token);
        }

        public async Task<Tuple<IEnumerable<TrayItem>, int>> AutoRotationAsync(TaskHelper taskHelper, AutoRotationData data)
        {
            return await Task.Run(() =>
            {
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                int isValid = 0;
                // isValid is passed by out, so its starting 0 is always overwritten by the engine
                // call.
                var result = scene.AutoRotation(taskHelper, data, out isValid);

                stopwatch.Stop();
                // This logs the same text as automatic placement, so the two operations cannot be
                // told apart in the log.
                Logger.Instance.Info(string.Format("Time for automatic placement operation is: {0} seconds", 
                    stopwatch.ElapsedMilliseconds / 1000));

                
                // The elapsed time is logged even for a cancelled run, because the cancellation
                // check comes after logging.
                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();

                return new Tuple<IEnumerable<TrayItem>, int>(result, isValid);
            },
            taskHelper.CancellationTokenSource.Token);
        }
       
        /// <summary>
        /// Automatically places the items of the scene and returns the resulting items and a validity code
        /// </summary> 
        public async Task<Tuple<IEnumerable<TrayItem>, int>> AutoPlacementAsync(TaskHelper taskHelper, bool ignoreInputRotScale)
        {
            return await Task.Run(() =>
            {

                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();

                int isValid;
                var result = AutoPlacement(taskHelper, out isValid, ignoreInputRotScale);
                stopwatch.Stop();

                // Integer division drops the fraction, so 2500 ms is logged as 2 seconds.
                Logger.Instance.Info(string.Format("Time for automatic placement operation is: {0} seconds",
                    stopwatch.ElapsedMilliseconds / 1000));

                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();

                return new Tuple<IEnumerable<TrayItem>, int>(result, isValid);
            },
            taskHelper.CancellationTokenSource.Token);
        }

        public async Task<bool> GenerateUnifiedStlAsync(TaskHelper taskHelper, string pathToSave)
        {
            return await Task.Run(() =>
            {
                var result = SaveAsUnifiedSTL(taskHelper, pathToSave);

                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();

                return result;
            },
            taskHelper.CancellationTokenSource.Token);
        }

        public async Task<bool> GenerateOriginSceneAsync(TaskHelper taskHelper, string pathToSave)
        {
            return await Task.Run(() =>
            {
                var result = SaveAsOriginScene(taskHelper, pathToSave);

                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();

                return result;
            },
            taskHelper.CancellationTokenSource.Token);
        }

        #endregion

        #region Get Scene Properties

        /// <summary>
        /// Reads the result of the most recent slice held in the native object. The value depends
        /// on SliceTrayAsync having run first.
        /// </summary>
        public uint GetNumOfSlices()
        {
            return this.scene.GetNumOfSlices();
        }

        /// <summary>
        /// Returns the total tray volume and splits it into part and support volumes through the
        /// out parameters.
        /// </summary>
        public float GetTrayVolume(out float part_volume, out float support_volume)
        {
            // The out parameters must be assigned before they can be passed by ref to the engine,
            // so both start at 0. Whatever the engine leaves in them is what the caller receives.
            part_volume = 0;
            support_volume = 0;
            return this.scene.GetTrayVolume(ref part_volume, ref support_volume);
        }
        #endregion

        #region Helper functions

        private bool SaveAsUnifiedSTL(TaskHelper taskHelper, string pathToSave)
        {
            return this.scene.SaveAsUnifiedSTL(taskHelper, pathToSave);
        }

        private bool SaveAsOriginScene(TaskHelper taskHelper, string pathToSave)
        {
            return this.scene.SaveAsOriginScene(taskHelper, pathToSave);
        }

        private Tuple<int, IReadOnlyDictionary<string, ValidationType>> ValidateTray(TaskHelper taskHelper)
        {
            IReadOnlyDictionary<string, ValidationType> value = null;
            // value stays null unless the engine fills it, so callers should check status before
            // reading the per-item map.
            int status = scene.Validate(ref value, taskHelper);
            return Tuple.Create<int, IReadOnlyDictionary<string, ValidationType>>(status, value);
        }

        private bool SaveNoAssemblies(TaskHelper taskHelper, string path)
        {
            return scene.SaveNoAssemblies(taskHelper, path);
        }

        /// <summary>
        /// Virtual so a derived builder can change how placement runs. The out code comes straight
        /// from the engine and is returned next to the items.
        /// </summary>
        protected virtual IEnumerable<TrayItem> AutoPlacement(TaskHelper taskHelper, out int isValid, bool ignoreInputRotScale)
        {
            return scene.AutoPlacement(taskHelper, out isValid, ignoreInputRotScale);
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Destroys the current scene 
        /// </summary> 
        public void Dispose()
        {
            // The null check makes Dispose safe to call twice. That matters because BuildScene and
            // UpdateScene may already have disposed the scene on failure.
            if (this.scene != null)
            {
                scene.Dispose();
                scene = null;
            }
        }
        #endregion
    }

    /// <summary>
    /// An object that can be sliceable lets users to operate slicing operations (inherits from SceneBuilder)
    /// </summary>
    public abstract class SliceableSceneBuilder<TrayDescriptionType, SliceRequestSpecificationType> : SceneBuilder<TrayDescriptionType>
    {
        /// <summary>
        /// Construction builds the scene synchronously through the base constructor before any
        /// slice can be requested.
        /// </summary>
        public SliceableSceneBuilder(TrayDescriptionType trayDescription, TaskHelper taskHelper) : base(trayDescription, taskHelper) {}

        #region Abstract methods

        /// <summary>
        /// Slices the tray object (based on Print Profile), results are stored in the C++ object (until slice tray is called again) 
        ///
        /// Return value: <0 - Exception thrown, 0 - Slice done successfully, >0 - slice failed
        /// </summary> 
        protected abstract int SliceTray(TaskHelper taskHelper, SliceRequestSpecificationType ReqData);

        #endregion
        #region Slice operations

        /// <summary>
        /// Slices the tray object (based on Print Profile), results are stored in the C++ object (until slice tray is called again) 
        ///
        /// Return value: <0 - Exception thrown, 0 - Slice done successfully, >0 - slice failed
        /// </summary> 
        public async Task<int> SliceTrayAsync(TaskHelper taskHelper, SliceRequestSpecificationType ReqData)
        {
            return await Task.Run(() =>
            {
                // The slice result lives in the native object until the next slice, so concurrent
                // slices on one builder would overwrite each other.
                var result = this.SliceTray(taskHelper, ReqData);

                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();

                return result;
            },
            taskHelper.CancellationTokenSource.Token);
        }
        
        #endregion
    }

    /// <summary>
    /// Concrete builder for TrayData.Description. Every operation forwards straight to the native
    /// bridge.
    /// </summary>
    public class SceneBuilder : SceneBuilder<TrayData.Description>
    {
        public SceneBuilder(TrayData.Description trayDescription, TaskHelper taskHelper)
            : base(trayDescription, taskHelper)
        {
        }


        protected override Tuple<int, IReadOnlyDictionary<string, List<Point>>> GetAnchorPoints(TaskHelper taskHelper, AnchorReqData ReqData, Description trayDescription)
        {
            IReadOnlyDictionary<string, List<Point>> value = null;
            // Status comes from the engine: below 0 means an exception, 0 means valid anchors,
            // above 0 is an error code. value may stay null when status is not 0.
            int status = this.scene.GetAnchorPoints(out value, taskHelper, ReqData, trayDescription);
            return Tuple.Create<int, IReadOnlyDictionary<string, List<Point>>>(status, value);
        }

        protected override Tuple<int, IReadOnlyDictionary<string, string>, IReadOnlyDictionary<string, List<Point>>> GetSupportStruct(TaskHelper taskHelper, SupportReqData ReqData, Description trayDescription)
        {
            IReadOnlyDictionary<string, string> resultObj = null;
            IReadOnlyDictionary<string, List<Point>> result = null;

            // resultObj maps item id to support STL text. result carries points per item. Both may
            // stay null on a non-zero status.
            int resultValue = this.scene.GetSupportStruct(out resultObj, out result, taskHelper, ReqData, trayDescription);

            return Tuple.Create(resultValue, resultObj, result);
        }

        protected override bool BuildScene(Description trayDescription, TaskHelper taskHelper)
        {
            bool sceneCreationSuccess = false;
            try
            {
                sceneCreationSuccess = this.scene.BuildScene(trayDescription, taskHelper);
            }
            catch (Exception e)
            {
                Logger.Instance.Error(string.Format("Failed to build scene: {0}", e));
                // On failure the native scene is disposed and the field set to null, so any later
                // call on this builder hits a null scene. The caller gets false and the base
                // constructor throws.
                this.Dispose();
            }

            return sceneCreationSuccess;
        }

        public override bool UpdateScene(Description trayDescription, TaskHelper taskHelper)
        {
            bool sceneUpdateSuccess = false;
            try
            {
                // The elevation is passed separately, taken from the same description object.
                sceneUpdateSuccess = this.scene.UpdateScene(trayDescription, trayDescription.Zelevation, taskHelper);
            }
            catch (Exception e)
            {
                Logger.Instance.Error(string.Format("Failed to update scene: {0}", e));
                // A failed update disposes the whole scene, not just the update. After this
                // returns false the builder cannot be reused and must be rebuilt from a
                // description.
                this.Dispose();
            }

            return sceneUpdateSuccess;
        }

        protected override Tuple<int, IReadOnlyDictionary<string, string>> GetRaft(TaskHelper taskHelper, CreateRaftRequest request, Description trayDescription)
        {
            IReadOnlyDictionary<string, string> newStl = null;
            // newStl may stay null when no raft is needed or status is not 0.
            int status = this.scene.GetRaft(out newStl, taskHelper, request, trayDescription);
            return Tuple.Create<int, IReadOnlyDictionary<string, string>>(status, newStl);
        }

        protected override Tuple<int, IReadOnlyDictionary<string, string>> GetBrim(TaskHelper taskHelper, CreateBrimRequest request, Description trayDescription)
        {
            IReadOnlyDictionary<string, string> newStl = null;
            int status = this.scene.GetBrim(out newStl, taskHelper, request, trayDescription);
            return Tuple.Create<int, IReadOnlyDictionary<string, string>>(status, newStl);
        }

        protected override Tuple<int, IReadOnlyDictionary<string, string>> GetSkirt(TaskHelper taskHelper, CreateSkirtRequest skirtPerItem, Description trayDescription)
        {
            IReadOnlyDictionary<string, string> newStl = null;
            int status = this.scene.GetSkirt(out newStl, taskHelper, skirtPerItem, trayDescription);
            return Tuple.Create<int, IReadOnlyDictionary<string, string>>(status, newStl);
        }

    }
}
