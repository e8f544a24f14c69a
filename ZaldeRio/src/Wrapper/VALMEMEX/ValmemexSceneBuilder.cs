/*
 * Binds the generic sliceable scene builder to VALMEMEX tray and slice request types by sending
 * each algorithm hook to the inherited scene object. The anchor, support and foundation hooks call
 * scene methods that report their data through out parameters, then pack the int status and those
 * outputs into tuples for the base class. Building and updating the scene catch any exception, log
 * it, dispose this builder and return false, so callers see a failed step instead of an exception.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using Common.Shared;
using OriginSceneClr;
using TrayData;

namespace ZaldeRio.Wrapper.VALMEMEX
{
    /// <summary>
    /// A modified version of Scene to support VALMEMEX files
    /// </summary>
    public class ValmemexSceneBuilder : SliceableSceneBuilder<ValmemexTraySpecification, ValmemexSliceRequestSpecification>
    {
        public ValmemexSceneBuilder(ValmemexTraySpecification traySpecification, TaskHelper taskHelper)
            : base(traySpecification, taskHelper)
        {
        }

        /// <summary>
        /// Placement calls the scene's VALMEMEX placement routine, which sets isValid through the
        /// out parameter passed straight along.
        /// </summary>
        protected override IEnumerable<TrayItem> AutoPlacement(TaskHelper taskHelper, out int isValid, bool ignoreInputRotScale)
        {
            // Placement here uses the VALMEMEX-specific scene routine rather than the general one.
            return scene.VALMEMEX_AutoPlacement(taskHelper, out isValid, ignoreInputRotScale);
        }

        protected override int SliceTray(TaskHelper taskHelper, ValmemexSliceRequestSpecification ReqData)
        {
            return scene.Slice(taskHelper, ReqData);
        }

        protected override Tuple<int, IReadOnlyDictionary<string, List<Point>>> GetAnchorPoints(TaskHelper taskHelper,
            AnchorReqData ReqData, ValmemexTraySpecification trayDescription)
        {
            IReadOnlyDictionary<string, List<Point>> anchoring;
            var status = scene.GetAnchorPoints(out anchoring, taskHelper, ReqData, trayDescription);
            // Status comes first and the anchor map second, in the order Item1 and Item2 are read
            // by callers.
            return Tuple.Create(status, anchoring);
        }
        protected override Tuple<int, IReadOnlyDictionary<string, string>, IReadOnlyDictionary<string, List<Point>>> GetSupportStruct(
            TaskHelper taskHelper,
            SupportReqData ReqData, ValmemexTraySpecification trayDescription)
        {
            IReadOnlyDictionary<string, string> stlPathPerItems;
            IReadOnlyDictionary<string, List<Point>> unsupportedBodies;
            var status = scene.GetSupportStruct(out stlPathPerItems, out unsupportedBodies, taskHelper, ReqData, trayDescription);
            // The tuple order is status, STL path per item key, then unsupported anchor points per
            // item.
            return Tuple.Create(status, stlPathPerItems, unsupportedBodies);
        }

        protected override bool BuildScene(ValmemexTraySpecification trayDescription, TaskHelper taskHelper)
        {
            bool isOk = false;
            try
            {
                isOk = scene.BuildScene(trayDescription, taskHelper);
            }
            catch (Exception ex)
            {
                global::Common.LoggerWrapper.Logger.Instance.Error("Failed to build scene: " + ex);
                // On exception the builder disposes itself, so a false return on this path leaves
                // it unusable for later steps.
                Dispose();
            }
            return isOk;
        }

        /// <summary>
        /// Updates the scene with any parameter that needs updating
        /// </summary>
        /// <param name="trayDescription">Tray parameters.</param>
        /// <param name="taskHelper">The task helper.</param>
        /// <returns>true if update is successful, false otherwise.</returns>
        public override bool UpdateScene(ValmemexTraySpecification trayDescription, TaskHelper taskHelper)
        {
            bool isOk = false;
            try
            {
                // The scene receives the elevation as a separate argument, taken from the same
                // specification.
                isOk = scene.UpdateScene(trayDescription, trayDescription.Zelevation, taskHelper);
            }
            catch (Exception ex)
            {
                global::Common.LoggerWrapper.Logger.Instance.Error("Failed to update scene: " + ex);
                Dispose();
            }
            return isOk;
        }

        protected override Tuple<int, IReadOnlyDictionary<string, string>> GetRaft(TaskHelper taskHelper, CreateRaftRequest request, Description trayDescription)
        {
            // The out variable is declared inline in the call; arguments are evaluated left to
            // right, so the scene call has filled raftStructures before it is packed into the
            // tuple.
            return Tuple.Create(scene.GetRaft(out IReadOnlyDictionary<string, string> raftStructures, taskHelper, request, trayDescription), raftStructures);
        }

        protected override Tuple<int, IReadOnlyDictionary<string, string>> GetBrim(TaskHelper taskHelper, CreateBrimRequest request, Description trayDescription)
        {
            return Tuple.Create(scene.GetBrim(out IReadOnlyDictionary<string, string> brimStructures, taskHelper, request, trayDescription), brimStructures);
        }

        protected override Tuple<int, IReadOnlyDictionary<string, string>> GetSkirt(TaskHelper taskHelper, CreateSkirtRequest request, Description trayDescription)
        {
            return Tuple.Create(scene.GetSkirt(out IReadOnlyDictionary<string, string> skirtStructures, taskHelper, request, trayDescription), skirtStructures);
        }
    }
}
