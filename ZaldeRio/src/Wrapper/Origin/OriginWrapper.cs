/*
 * Adapts a generic slicing framework to Origin tray and slice-request types. OriginSceneBuilder
 * forwards each operation to the inherited scene object and packs calls that have out parameters
 * into tuples, with the integer status first and the out dictionaries after it. Scene build and
 * update catch any exception, log it, dispose the builder and report false. ZaldeRioWrapper
 * supplies that builder to its base class and corrects the slice count that slicing reports.
 */
using ZaldeRio.Messages;
using System;
using Common.LoggerWrapper;
using Common.Shared;
using System.Collections.Generic;
using TrayData;

namespace ZaldeRio.Wrapper.Origin
{
    public class OriginSceneBuilder : SliceableSceneBuilder<OriginTraySpecification, OriginSliceRequestSpecification>
    {
        public OriginSceneBuilder(OriginTraySpecification traySpecification, TaskHelper taskHelper)
            : base(traySpecification, taskHelper)
        {

        }

        protected override int SliceTray(TaskHelper taskHelper, OriginSliceRequestSpecification ReqData)
        {
            return scene.Slice(taskHelper, ReqData);
        }

        protected override Tuple<int, IReadOnlyDictionary<string, List<Point>>> GetAnchorPoints(TaskHelper taskHelper, AnchorReqData ReqData, OriginTraySpecification trayDescription)
        {
            // Tuple.Create evaluates its arguments left to right, so the scene call fills
            // anchorPoints before the second argument reads it.
            return Tuple.Create(scene.GetAnchorPoints(out IReadOnlyDictionary<string, List<Point>> anchorPoints, taskHelper, ReqData, trayDescription), anchorPoints);
        }

        protected override Tuple<int, IReadOnlyDictionary<string, string>, IReadOnlyDictionary<string, List<Point>>> GetSupportStruct(TaskHelper taskHelper, SupportReqData ReqData, OriginTraySpecification trayDescription)
        {
            // The same ordering holds with two out values: both dictionaries are assigned by the
            // scene call before they become tuple items.
            return Tuple.Create(scene.GetSupportStruct(out IReadOnlyDictionary<string, string> supportStructures, out IReadOnlyDictionary<string, List<Point>> anchorPoints, taskHelper, ReqData, trayDescription), supportStructures, anchorPoints);
        }

        protected override bool BuildScene(OriginTraySpecification trayDescription, TaskHelper taskHelper)
        {
            bool rc = false;

            try
            {
                rc = scene.BuildScene(trayDescription, taskHelper);
            }
            catch (Exception e)
            {
                Logger.Instance.Error("Failed to build scene: " + e);
                // After a failed build the builder disposes itself, so the caller must not reuse
                // it after a false result.
                this.Dispose();
            }

            return rc;
        }

        public override bool UpdateScene(OriginTraySpecification trayDescription, TaskHelper taskHelper)
        {
            var result = false;
            try
            {

                // The tray's Zelevation is passed separately alongside the full specification.
                result = scene.UpdateScene(trayDescription, trayDescription.Zelevation, taskHelper);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Failed to update scene: " + ex);
                this.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Raft, brim and skirt take the broader Description type rather than
        /// OriginTraySpecification.
        /// </summary>
        protected override Tuple<int, IReadOnlyDictionary<string, string>> GetRaft(TaskHelper taskHelper, CreateRaftRequest request, Description trayDescription)
        {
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

    public class ZaldeRioWrapper : ServiceWrapper<OriginTraySpecification, OriginSliceRequestSpecification>
    {
        protected override SliceableSceneBuilder<OriginTraySpecification, OriginSliceRequestSpecification> CreateSceneBuilder(OriginTraySpecification traySpecification, TaskHelper taskHelper)
        {
            return new OriginSceneBuilder(traySpecification, taskHelper);
        }

        protected override ValidateAndSliceResult Slice(TaskHelper taskHelper, OriginTraySpecification trayDescription, OriginSliceRequestSpecification ReqData)
        {
            // The base class does the actual slicing. Only the count is adjusted afterwards.
            var result = base.Slice(taskHelper, trayDescription, ReqData);
            // The extra base layers come from the material properties of the tray being sliced.
            var baseLayerCount = trayDescription.MaterialProperties.ExtraBaseLayers;

            // if there are extra base layers, we need to increase the number of slices
            if (baseLayerCount > 0)
            {
                // Each extra base layer adds one slice. For example, 100 reported slices with 3
                // extra base layers become 103, while a count of zero or below leaves the result
                // unchanged.
                result.NumOfSlices += baseLayerCount;
            }
            return result;
        }
    }
}
