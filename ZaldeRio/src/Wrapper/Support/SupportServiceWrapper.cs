/*
 * Exposes tray support operations (auto-rotation, anchor points, support structures, placement,
 * and raft, brim and skirt foundations) through an OperationLauncher that passes each callback a
 * task helper and the tray description. Each operation callback creates a SceneBuilder and calls a
 * private worker, which blocks on the builder's async call and copies the returned tuple into a
 * result object. The rotation, anchor, support and placement workers take an optional request
 * list: when it is null they dispose the builder themselves, and when it is set the builder is
 * shared across steps and released by the caller. DentalAutoFlow runs the requested steps in a
 * fixed order (rotation, anchors, support, placement) on one builder, carries rotated matrices and
 * anchor points forward, and stops at the first failed step. Worker failures and cancellations are
 * logged rather than thrown, leaving the result with whatever fields were already set.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using TrayData;
using ZaldeRio.Models;
using ZaldeRio.Interfaces;
using HttpResponses = System.Net.HttpStatusCode;
using ZaldeRio.Messages;

namespace ZaldeRio.Wrapper.Support
{
    using Common = global::Common;

    /// <summary>
    /// Service wrapper for Support algorithms - AutoRotation, Anchor Points, SupportCore
    /// </summary>
    public class SupportServiceWrapper : ISupportServiceWrapper
    {
        /// <summary>
        /// Created once per wrapper and reused by every public operation; CancelOperation reaches
        /// running operations through this same instance by operation id.
        /// </summary>
        private readonly OperationLauncher<Description> operationLauncher;
        /// <summary>
        /// Sum of progress steps for AutoRotation operation
        /// </summary>
        private const int AutoRotationNumProgressSteps = 2;

        /// <summary>
        /// Sum of progress steps for Anchors operation
        /// </summary>
        private const int AnchorsNumProgressSteps = 2;

        /// <summary>
        /// Sum of progress steps for SupportCore operation
        /// </summary>
        private const int SupportNumProgressSteps = 2;

        /// <summary>
        /// Sum of progress steps for Placement operation
        /// </summary>
        private const int PlacementNumProgressSteps = 3;

        /// <summary>
        /// Constructor
        /// </summary>
        public SupportServiceWrapper()
        {
            operationLauncher = new OperationLauncher<Description>();
        }

        /// <summary>
        /// Each operation gets a fresh builder for its own description and task helper; whoever
        /// creates it is responsible for ending with ReleaseScene.
        /// </summary>
        private SceneBuilder CreateSceneBuilder(Description traySpecification, Common.Shared.TaskHelper taskHelper)
        {
            return new SceneBuilder(traySpecification, taskHelper);
        }

        /// <summary>
        /// Run a streamlined set of algorithms
        /// </summary>
        public DentalComboResults DentalAutoFlow(string operationId, Description trayDescription, ComboReqData comboReqData)
        {
            // No progress total is set here because the combo worker computes its own from the
            // request list before creating the builder.
            return operationLauncher.LaunchExclusive<DentalComboResults>(trayDescription, "DentalAutoFlow", operationId, ((th, trayDesc) =>
            {
                return DentalAutoFlow(th, trayDesc, comboReqData);
            }));
        }

        /// <summary>
        /// Run AutoRotation algorithm
        /// </summary>
        public AutoPlacementResult AutoRotation(
            string operationId, Description trayDescription, AutoRotationData rotationData)
        {
            return operationLauncher.LaunchExclusive<AutoPlacementResult>(
                trayDescription, "AutoRotation", operationId, (th, trayDesc) =>
                {
                    // Two progress steps for a standalone rotation; in the combo flow this count
                    // is instead added to the counts of the other requested steps.
                    th.NumProgressSteps = AutoRotationNumProgressSteps;
                    var builder = CreateSceneBuilder(trayDesc, th);
                    // No request list is passed, so the worker treats the builder as its own and
                    // disposes it in its finally block.
                    return AutoRotation(th, trayDesc, rotationData,
                        ref builder);
                });
        }

        /// <summary>
        /// Generate Anchor points
        /// </summary>
        public AnchorPointsResult GetAnchorPoints(string operationId, Description trayDescription,
            AnchorReqData ReqData)
        {
            return operationLauncher.LaunchExclusive<AnchorPointsResult>(
                trayDescription, "GetAnchorPoints", operationId, (th, trayDesc) =>
                {
                    th.NumProgressSteps = AnchorsNumProgressSteps;
                    var builder = CreateSceneBuilder(trayDesc, th);
                    // Standalone call: the worker releases the builder itself once the anchor
                    // computation ends, whether it succeeds, fails or is canceled.
                    return GetAnchorPoints(th, trayDesc, ReqData, ref builder);
                });
        }

        /// <summary>
        /// Generate Support Structure
        /// </summary>
        public SupportGenerationResult GetSupportStruct(string operationId, Description trayDescription,
            SupportReqData ReqData)
        {
            return operationLauncher.LaunchExclusive<SupportGenerationResult>(
                trayDescription, "SupportGenTELNEDEX", operationId, (th, trayDesc) =>
                {
                    th.NumProgressSteps = SupportNumProgressSteps;
                    var builder = CreateSceneBuilder(trayDesc, th);
                    // As with rotation and anchors, the missing request list makes the worker
                    // release the builder when it finishes.
                    return GetSupportStruct(th, trayDesc, ReqData, ref builder);
                });
        }

        /// <summary>
        /// Automatic combo to generate Autorotation, anchor points, placement
        /// </summary>
        private DentalComboResults DentalAutoFlow(Common.Shared.TaskHelper taskHelper, Description trayDescription, ComboReqData comboReqData)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();

            var comboResult = new DentalComboResults();
            // A null list throws instead of returning a result; an empty list passes, runs no
            // step, and returns an empty combo result after the builder is released.
            if (comboReqData.RequestsList == null)
            {
                Common.LoggerWrapper.Logger.Instance.Error("Requests list cannot be null");
                throw new Exception("Requested operations are not known");
            }

            // compute expected progress according to planned requests
            taskHelper.NumProgressSteps = comboReqData.RequestsList.Contains(PossibleRequests.AutoRotation) ? AutoRotationNumProgressSteps : 0;
            // Each += adds a step's count only when that step is requested; e.g. AutoRotation plus
            // GenAnchors gives 2 + 2 = 4, and all four steps give 2 + 2 + 2 + 3 = 9.
            taskHelper.NumProgressSteps += comboReqData.RequestsList.Contains(PossibleRequests.GenAnchors) ? AnchorsNumProgressSteps : 0;
            taskHelper.NumProgressSteps += comboReqData.RequestsList.Contains(PossibleRequests.GenSupport) ? SupportNumProgressSteps : 0;
            taskHelper.NumProgressSteps += comboReqData.RequestsList.Contains(PossibleRequests.Placement) ? PlacementNumProgressSteps : 0;
            // One builder serves every step of this flow; the workers receive the request list so
            // they skip disposal, and this method releases the builder on every return from here
            // on.
            var builder = CreateSceneBuilder(trayDescription, taskHelper);



            #region Run Auto-Rotation, ComboOperation
            if (comboReqData.RequestsList.Contains(PossibleRequests.AutoRotation))
            {
                // Holds the caller's item list so that after rotation only the Matrix of matching
                // items is overwritten and all other item data is kept.
                var trayItemsOriginal = trayDescription.TrayItems;
                var rotationResult = AutoRotation(taskHelper, trayDescription, comboReqData.AutoRotationData, ref builder
                    , comboReqData.RequestsList);
                comboResult.AutoRotationResult = new AutoPlacementResult
                {
                    IsTrayValid = rotationResult.IsTrayValid,
                    TrayItems = rotationResult.TrayItems
                };

                // Rotation counts as failed when IsTrayValid is 1 or no items came back, which is
                // also what a caught exception or cancellation leaves behind; later steps are
                // skipped and the partial combo result is returned.
                if (rotationResult.IsTrayValid == 1 || rotationResult.TrayItems == null)
                {
                    Common.LoggerWrapper.Logger.Instance.Error("Auto Rotation is failed.");
                    ReleaseScene(builder);
                    return comboResult;
                }
                // Items are matched by Id: each returned item's Matrix is copied onto every
                // original item with the same Id, and originals missing from the result keep their
                // old matrix.
                foreach (var item in rotationResult.TrayItems)
                {
                    foreach (var titem in trayItemsOriginal)
                    {
                        if (titem.Id == item.Id)
                        {
                            titem.Matrix = item.Matrix;
                        }
                    }
                }
                // Puts the updated list back on the description so the following steps, which call
                // UpdateScene with this description, work on the rotated items.
                trayDescription.TrayItems = trayItemsOriginal;
            }
            #endregion

            #region Get Anchor Points, ComboOperation
            if (comboReqData.RequestsList.Contains(PossibleRequests.GenAnchors))
            {
                // The same task helper is shared by all steps, so its OperationName is switched
                // before each one.
                taskHelper.OperationName = "GetAnchorPoints";
                var anchorsResult = GetAnchorPoints(taskHelper, trayDescription, comboReqData.AnchorReqData
                    , ref builder, comboReqData.RequestsList);
                comboResult.AnchorPointsResult = new AnchorPointsResult
                {
                    Status = anchorsResult.Status,
                    PointsPerItem = anchorsResult.PointsPerItem
                };

                // Only a status of exactly 1 stops the flow here, while the support step below
                // stops on any nonzero status.
                if (anchorsResult.Status == 1)
                {
                    Common.LoggerWrapper.Logger.Instance.Error("Get Anchor Points is failed.");
                    ReleaseScene(builder);
                    return comboResult;
                }
                // Handing the computed points to the support request means GetSupportStruct skips
                // its own anchor run, which it does only when PointsPerItem is empty.
                comboReqData.SupportReqData.PointsPerItem = anchorsResult.PointsPerItem;

            }
            #endregion

            #region Get Support Structs, ComboOperation
            if (comboReqData.RequestsList.Contains(PossibleRequests.GenSupport))
            {
                taskHelper.OperationName = "SupportGen";
                var SupportResult = GetSupportStruct(taskHelper, trayDescription, comboReqData.SupportReqData
                    , ref builder, comboReqData.RequestsList);
                comboResult.SupportGenerationResult = new SupportGenerationResult
                {
                    Status = SupportResult.Status,
                    STLpathPerItem = SupportResult.STLpathPerItem
                };

                // Any nonzero status, including the 1 that the worker sets after an exception,
                // ends the flow with the partial result.
                if (SupportResult.Status != 0)
                {
                    Common.LoggerWrapper.Logger.Instance.Error("Get Support Struct is failed.");
                    ReleaseScene(builder);
                    return comboResult;
                }
            }
            #endregion

            #region Run Placement, ComboOperation
            if (comboReqData.RequestsList.Contains(PossibleRequests.Placement))
            {
                taskHelper.OperationName = "AutoPlacement";
                // Placement runs only when GenSupport was not requested; with both in the list an
                // error is logged and PlacementResults stays unset.
                if (!comboReqData.RequestsList.Contains(PossibleRequests.GenSupport))
                {
                    // Passes ignoreInputRotScale as false, so the rotation and scale already on
                    // the items, including any applied by the rotation step, are handed to
                    // placement.
                    var PlacementResult = AutoPlacement(taskHelper, trayDescription, false, ref builder,
                        comboReqData.RequestsList);
                    comboResult.PlacementResults = new AutoPlacementResult
                    {
                        IsTrayValid = PlacementResult.IsTrayValid,
                        TrayItems = PlacementResult.TrayItems
                    };
                }
                else
                {
                    Common.LoggerWrapper.Logger.Instance.Error("Placement after support is not supported in DentalAutoFlow");
                }
            }
            #endregion
            // The early returns above release the shared builder too.
            ReleaseScene(builder);
            return comboResult;
        }

        /// <summary>
        /// Automatic Rotation, Rotate trays.
        /// </summary>
        private AutoPlacementResult AutoRotation(
            Common.Shared.TaskHelper taskHelper,
            Description trayDescription,
            AutoRotationData data,
            ref SceneBuilder sceneBuilder,
            List<PossibleRequests> comboRequests = null)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            var result = new AutoPlacementResult();

            try
            {
                // The worker blocks on .Result, so any fault inside the task arrives wrapped in an
                // AggregateException, which is why that type is caught before the general one.
                var taskResult = sceneBuilder.AutoRotationAsync(taskHelper, data);
                // Item1 carries the rotated tray items and Item2 the validity flag that the combo
                // flow checks against 1.
                result.TrayItems = (IList<TrayItem>)taskResult.Result.Item1;
                result.IsTrayValid = taskResult.Result.Item2;
            }
            catch (AggregateException agr)
            {
                // Cancellation is logged as info and returns the result with default fields;
                // StampEnd is skipped on this path, but the finally block still runs.
                if (agr.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Info("Automatic Rotation was canceled: " + agr);
                    return result;
                }
                var strMessage = String.Format("Failed to execute function named: AutoRotation, exception:", agr.Message);
                Common.LoggerWrapper.Logger.Instance.Error(strMessage, agr);
            }
            catch (Exception ex)
            {
                var strMessage = String.Format("Failed to execute function named: AutoRotation, exception:", ex.Message);
                Common.LoggerWrapper.Logger.Instance.Error(strMessage, ex);
            }
            finally
            {
                // A null list marks a standalone call that owns the builder; in the combo flow the
                // builder must stay alive for later steps, so it is kept.
                if (comboRequests == null)
                    ReleaseScene(sceneBuilder);
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return result;
        }

        /// <summary>
        /// Anchor points Generation algorithm
        /// </summary>
        private AnchorPointsResult GetAnchorPoints(
            Common.Shared.TaskHelper taskHelper, Description trayDescription,
            AnchorReqData ReqData, ref SceneBuilder sceneBuilder, List<PossibleRequests> comboRequests = null)
        {
            // A non-positive valley spacing falls back to SpatialSpacing, e.g. 0 or -1 becomes the
            // SpatialSpacing value; this changes the caller's request object, not a copy.
            if (ReqData.AnchorsCenterValleySpacingMM <= 0)
                ReqData.AnchorsCenterValleySpacingMM = ReqData.SpatialSpacing;
            Common.LoggerWrapper.Logger.Instance.StampStart();
            var result = new AnchorPointsResult();
            Common.LoggerWrapper.Logger.Instance.Info("Starting tray get anchor points .");
            // UpdateScene is skipped for standalone calls and when anchors are the first combo
            // step, since the builder was just made from this description; otherwise the scene is
            // refreshed after the earlier steps. A failed update returns a result with no points.
            if (comboRequests != null && comboRequests[0] != PossibleRequests.GenAnchors && !sceneBuilder.UpdateScene(trayDescription, taskHelper))
            {
                Common.LoggerWrapper.Logger.Instance.Error("GetAnchorPoints: scene cannot be updated");
                return result;
            }
            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            try
            {
                var taskResult =
                    sceneBuilder.GetAnchorPointsAsync(taskHelper, ReqData, trayDescription);
                // Item2 holds the anchor points keyed per item and Item1 the status; the cast
                // requires the returned map to actually be a Dictionary.
                result.PointsPerItem = (Dictionary<string, List<Point>>)taskResult.Result.Item2;
                result.Status = taskResult.Result.Item1;

                sw.Stop();
                // Integer division truncates the time, e.g. 2500 ms is logged as 2 seconds.
                Common.LoggerWrapper.Logger.Instance.Info("Time for GetAnchorPoints is: " + sw.ElapsedMilliseconds / 1000 + " seconds");
            }
            catch (AggregateException agr)
            {
                if (agr.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Info("GetAnchorPoints was canceled: " + agr);
                    return result;
                }
                var strMessage = String.Format("Failed to execute GetAnchorPoints, exception:", agr.Message);
                Common.LoggerWrapper.Logger.Instance.Error(strMessage, agr);
            }
            catch (Exception ex)
            {
                Common.LoggerWrapper.Logger.Instance.Error("GetAnchorPoints was canceled: " + ex);
            }
            finally
            {
                // Runs on every exit from the try, including cancellation, so a standalone builder
                // is always disposed here.
                if (comboRequests == null)
                    ReleaseScene(sceneBuilder);
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();

            return result;
        }

        /// <summary>
        /// Support structure Generation algorithm
        /// </summary>
        private SupportGenerationResult GetSupportStruct(
            Common.Shared.TaskHelper taskHelper, Description trayDescription,
            SupportReqData ReqData, ref SceneBuilder sceneBuilder, List<PossibleRequests> comboRequests = null)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            var result = new SupportGenerationResult();
            try
            {
                Common.LoggerWrapper.Logger.Instance.Info("Starting tray get support structure .");
                // Same rule as for anchors: the scene is refreshed only when an earlier combo step
                // may have changed it.
                if (comboRequests != null && comboRequests[0] != PossibleRequests.GenSupport && !sceneBuilder.UpdateScene(trayDescription, taskHelper))
                {
                    Common.LoggerWrapper.Logger.Instance.Error("GetSupportStruct: scene cannot be updated");
                    return result;
                }
                var sw = new System.Diagnostics.Stopwatch();
                sw.Start();
                // An empty PointsPerItem triggers an anchor run with AnchorSettings first, so
                // support can be requested without a prior anchor step; the computed points are
                // stored back on the request.
                if (ReqData.PointsPerItem.Count == 0)
                {
                    // Execute anchoring when no points provided
                    Common.LoggerWrapper.Logger.Instance.Info("Got no anchor points , will compute it now.");
                    var taskAnchorResult =
                        sceneBuilder.GetAnchorPointsAsync(taskHelper, ReqData.AnchorSettings, trayDescription);
                    ReqData.PointsPerItem = (Dictionary<string, List<Point>>)taskAnchorResult.Result.Item2;
                }
                // Item1 is the status, Item2 maps each item key to an STL path, and Item3 holds
                // the anchor points left unsupported per item.
                var taskResult =
                    sceneBuilder.GetSupportStructAsync(taskHelper, ReqData, trayDescription);
                result.Status = taskResult.Result.Item1;
                result.STLpathPerItem = (Dictionary<string, string>)taskResult.Result.Item2;
                result.UnsupportedAnchorsPerItem =
                    (Dictionary<string, List<Point>>)taskResult.Result.Item3;
                sw.Stop();
                Common.LoggerWrapper.Logger.Instance.Info("Time for GetSupportStruct is: " + sw.ElapsedMilliseconds / 1000 + " seconds");
            }
            catch (AggregateException agr)
            {
                if (agr.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Info("GetSupportStruct was canceled: " + agr);
                    result.Status = 0;
                }
                var strMessage = String.Format("Failed to execute GetSupportStruct, exception:", agr.Message);
                Common.LoggerWrapper.Logger.Instance.Error(strMessage, agr);
                result.Status = 1;
            }
            catch (Exception ex)
            {
                // Any other exception sets Status to 1, which DentalAutoFlow treats as a failed
                // support step.
                Common.LoggerWrapper.Logger.Instance.Error("GetSupportStruct was canceled: " + ex);
                result.Status = 1;
            }
            finally
            {
                // A standalone builder is disposed on every exit from the try, including the early
                // return after a failed scene update.
                if (comboRequests == null)
                    ReleaseScene(sceneBuilder);
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return result;
        }

        /// <summary>
        /// Placement algorithm. Automatic placement of trays in build platform.
        /// </summary>
        private AutoPlacementResult AutoPlacement(
            Common.Shared.TaskHelper taskHelper, Description trayDescription,
            bool ignoreInputRotScale, ref SceneBuilder sceneBuilder, List<PossibleRequests> comboRequests = null)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            var result = new AutoPlacementResult();
            // Sets three progress steps on the shared helper, replacing any total the combo flow
            // set earlier.
            taskHelper.NumProgressSteps = 3;
            try
            {
                // The scene is refreshed unless placement is the first combo step or the call is
                // standalone.
                if (comboRequests != null && comboRequests[0] != PossibleRequests.Placement && !sceneBuilder.UpdateScene(trayDescription, taskHelper))
                {
                    Common.LoggerWrapper.Logger.Instance.Error("Auto Placement: scene cannot be updated");
                    return result;
                }

                var taskResult = sceneBuilder.AutoPlacementAsync(taskHelper, ignoreInputRotScale);
                result.TrayItems = (IList<TrayItem>)taskResult.Result.Item1;
                result.IsTrayValid = taskResult.Result.Item2;
                // This standalone release sits inside the try and runs only after both result
                // fields have been read.
                if (comboRequests == null)
                    ReleaseScene(sceneBuilder);
            }
            catch (AggregateException agr)
            {
                if (agr.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Info("Automatic Placement was canceled: " + agr);
                    return result;
                }
                var strMessage = String.Format("Failed to execute function named: AutoPlacement, exception:", agr.Message);
                Common.LoggerWrapper.Logger.Instance.Error(strMessage, agr);
            }
            catch (Exception ex)
            {
                var strMessage = String.Format("Failed to execute function named: AutoPlacement, exception:", ex.Message);
                Common.LoggerWrapper.Logger.Instance.Error(strMessage, ex);
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return result;
        }

        /// <summary>
        /// Single disposal point for builders; once called, the builder passed in must not be used
        /// by the caller again.
        /// </summary>
        private void ReleaseScene(SceneBuilder builder)
        {
            builder.Dispose();
            builder = null;
        }

        /// <summary>
        /// Cancel an operation
        /// </summary>
        public bool CancelOperation(string operationId)
        {
            // Looks up the operation by the id given when it was launched; the returned bool comes
            // straight from the launcher.
            return operationLauncher.CancelOperation(operationId);
        }

        /// <summary>
        /// Generate isolated foundation
        /// </summary>
        public CreateRaftResult CreateRaft(string operationId, Description trayDescription, CreateRaftRequest ReqData)
        {
            // Foundation operations share the "SupportGenTELNEDEX" operation name with support
            // generation, and each releases its builder once its action returns.
            return operationLauncher.LaunchExclusive<CreateRaftResult>(
                trayDescription, "SupportGenTELNEDEX", operationId, (th, trayDesc) =>
                {
                    var builder = CreateSceneBuilder(trayDesc, th);
                    try
                    {
                        // Raft, brim and skirt workers take no request list and never dispose the
                        // builder, so the finally block around each call does that.
                        return CreateRaftAction(th, trayDesc, ReqData, ref builder);
                    }
                    finally
                    {
                        ReleaseScene(builder);
                    }
                });
        }

        /// <summary>
        /// Generate Raft structure
        /// </summary>
        private CreateRaftResult CreateRaftAction(
            Common.Shared.TaskHelper taskHelper, Description trayDescription,
            CreateRaftRequest request, ref SceneBuilder sceneBuilder)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            var result = new CreateRaftResult();
            try
            {
                Common.LoggerWrapper.Logger.Instance.Info("Starting Raft Generation.");
                // Blocking on .Result makes task faults arrive as an AggregateException; Item1 is
                // the int status and Item2 the geometry path per item key.
                var taskResult = sceneBuilder.GetRaftAsync(taskHelper, request, trayDescription).Result;
                // The int status is cast straight to the foundation status enum, so its value must
                // match one of that enum's codes.
                result.Status = (ZaldeRio.Messages.CreateFoundationResult.CreateFoundationStatusCode)taskResult.Item1;
                result.GeometryPathPerItem = (Dictionary<string, string>)taskResult.Item2;
            }
            catch (AggregateException agr)
            {
                if (agr.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Info("Raft Generation was canceled: " + agr);
                    return result;
                }
                var strMessage = String.Format("Failed to execute Raft Generation, exception:", agr.Message);
                Common.LoggerWrapper.Logger.Instance.Error(strMessage, agr);
            }
            catch (Exception ex)
            {
                Common.LoggerWrapper.Logger.Instance.Error("Raft Generation was canceled: " + ex);
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return result;
        }

        /// <summary>
        /// Generate isolated foundation
        /// </summary>
        public CreateBrimResult CreateBrim(string operationId, Description trayDescription, CreateBrimRequest requestData)
        {
            return operationLauncher.LaunchExclusive<CreateBrimResult>(
                trayDescription, "SupportGenTELNEDEX", operationId, (th, trayDesc) =>
                {
                    // Same pattern as CreateRaft: a new builder for this call, released in finally
                    // whatever the brim worker returns.
                    var builder = CreateSceneBuilder(trayDesc, th);
                    try
                    {
                        return CreateBrimAction(th, trayDesc, requestData, ref builder);
                    }
                    finally
                    {
                        ReleaseScene(builder);
                    }
                });
        }

        /// <summary>
        /// Generate Brim structure
        /// </summary>
        private CreateBrimResult CreateBrimAction(
            Common.Shared.TaskHelper taskHelper, Description trayDescription,
            CreateBrimRequest request, ref SceneBuilder sceneBuilder)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            var result = new CreateBrimResult();
            try
            {
                Common.LoggerWrapper.Logger.Instance.Info("Starting Brim Generation.");
                // Uses the same status cast and path mapping as raft generation, with the brim
                // request.
                var taskResult = sceneBuilder.GetBrimAsync(taskHelper, request, trayDescription).Result;
                result.Status = (ZaldeRio.Messages.CreateFoundationResult.CreateFoundationStatusCode)taskResult.Item1;
                result.GeometryPathPerItem = (Dictionary<string, string>)taskResult.Item2;
            }
            catch (AggregateException agr)
            {
                if (agr.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Info("Brim Generation was canceled: " + agr);
                    return result;
                }
                var strMessage = String.Format("Failed to execute Brim Generation, exception:", agr.Message);
                Common.LoggerWrapper.Logger.Instance.Error(strMessage, agr);
            }
            catch (Exception ex)
            {
                Common.LoggerWrapper.Logger.Instance.Error("Brim Generation was canceled: " + ex);
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return result;
        }

        /// <summary>
        /// Generate isolated foundation
        /// </summary>
        public CreateSkirtResult CreateSkirt(string operationId, Description trayDescription, CreateSkirtRequest requestData)
        {
            return operationLauncher.LaunchExclusive<CreateSkirtResult>(
                trayDescription, "SupportGenTELNEDEX", operationId, (th, trayDesc) =>
                {
                    // Same pattern as CreateRaft and CreateBrim, with the skirt request and
                    // worker.
                    var builder = CreateSceneBuilder(trayDesc, th);
                    try
                    {
                        return CreateSkirtAction(th, trayDesc, requestData, ref builder);
                    }
                    finally
                    {
                        ReleaseScene(builder);
                    }
                });
        }

        /// <summary>
        /// Generate Skirt structure
        /// </summary>
        private CreateSkirtResult CreateSkirtAction(
            Common.Shared.TaskHelper taskHelper, Description trayDescription,
            CreateSkirtRequest request, ref SceneBuilder sceneBuilder)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            var result = new CreateSkirtResult();
            try
            {
                Common.LoggerWrapper.Logger.Instance.Info("Starting Skirt Generation.");
                // Uses the same status cast and path mapping as raft and brim generation, with the
                // skirt request.
                var taskResult = sceneBuilder.GetSkirtAsync(taskHelper, request, trayDescription).Result;
                result.Status = (ZaldeRio.Messages.CreateFoundationResult.CreateFoundationStatusCode)taskResult.Item1;
                result.GeometryPathPerItem = (Dictionary<string, string>)taskResult.Item2;
            }
            catch (AggregateException agr)
            {
                if (agr.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Info("Skirt Generation was canceled: " + agr);
                    return result;
                }
                var strMessage = String.Format("Failed to execute Skirt Generation, exception:", agr.Message);
                Common.LoggerWrapper.Logger.Instance.Error(strMessage, agr);
            }
            catch (Exception ex)
            {
                Common.LoggerWrapper.Logger.Instance.Error("Skirt Generation was canceled: " + ex);
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return result;
        }
    }
}
