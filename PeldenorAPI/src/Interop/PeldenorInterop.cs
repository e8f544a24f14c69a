/*
 * Declares managed bindings to the native library loaded as peldenor.dll, plus helpers that copy
 * native results into managed objects. Most entry points take an opaque IntPtr handle returned by
 * a create function (application, CMB info, pack, merge options, validation or merge operation),
 * and each create function has a delete function that takes the same handle. Calls that return
 * protobuf-encoded responses hand back a pointer and a byte count. The wrappers check that pair,
 * copy the bytes into managed memory, release the native buffer with Marshal.FreeCoTaskMem and
 * deserialize with protobuf-net. String arrays and extruder structures are copied out and released
 * the same way. When a call returns no usable result, the wrappers raise InteropException or
 * OperationException, and an OperationException carries the native return code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using ProtoBuf;
using Telnedex;
using Telnedex.Cmb;
using Telnedex.Enumerations;
using Telnedex.Exceptions;
using Telnedex.Model;

namespace PeldenorAPI.Interop
{
    /// <summary>
    /// Holds only static members, so there is no instance state: every piece of native state lives
    /// behind the IntPtr handles passed into each call.
    /// </summary>
    internal class PeldenorInterop
    { 
        /// <summary>
        /// The explicit LPStr on message overrides the Unicode CharSet of the imports, so native
        /// code must pass a single-byte, null-terminated string, which arrives here as a managed
        /// String.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void InteropProgressHandler(int percent, [MarshalAs(UnmanagedType.LPStr)] String message);

        /// <summary>
        /// Used for both the message and the error callbacks of createApplication; like the
        /// progress handler, it receives a single-byte string rather than UTF-16.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void InteropMessageHandler([MarshalAs(UnmanagedType.LPStr)] String message);

        /// <summary>
        /// The bool return uses the default 4-byte Win32 BOOL marshalling, so native code must
        /// treat the result as an int-sized value in which zero is false.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool InteropInterruptHandler();

        /// <summary>
        /// Passed to readCmbMoves as its layer callback; bbox arrives as a raw pointer, so a
        /// handler has to read the box with Marshal methods rather than receive a managed
        /// structure.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void NewLayerCallback(int layer, IntPtr bbox, float fSliceHeight);

        /// <summary>
        /// Enum parameters cross the boundary as their underlying integers, so the numeric values
        /// of CmbMoveVersion, CmbBeadMode and CmbFlowBoundary must match what the native side
        /// sends.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void NewMoveCallback(CmbMoveVersion moveVersion, int layer, double x, double y, double z, double area, double width, double height,
            CmbBeadMode mode, CmbFlowBoundary adjLeft, CmbFlowBoundary adjRight);

        /// <summary>
        /// extruderId and partIndx are declared short, so the native signature must use 16-bit
        /// values in those positions or the later arguments are read from the wrong offsets.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void NewToolpathCallback(int tpIndx, short extruderId, short partIndx, float vol, float time, ToolpathPurposeType toolpathPurpose);

        /// <summary>
        /// Each delegate is turned into a function pointer, and the marshaller keeps a delegate
        /// alive only for the duration of the call. If native code stores these pointers and calls
        /// them later, the managed caller must keep the delegate instances referenced for as long
        /// as the application handle exists, or the garbage collector can reclaim them. The
        /// returned handle is the application argument of generate, getSlices, requiredParameters
        /// and the other application calls.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "createApplication", ExactSpelling = true)]
        extern internal static IntPtr createApplication(
            [MarshalAs(UnmanagedType.FunctionPtr)] InteropProgressHandler progress,
            [MarshalAs(UnmanagedType.FunctionPtr)] InteropMessageHandler message,
            [MarshalAs(UnmanagedType.FunctionPtr)] InteropMessageHandler error);

        /// <summary> Sets a termination flag to be checked periodically during to abort a generate operation </summary>
        /// <param name="application"> a pointer to the application state returned by CreateApplication </param>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "interruptApplication", ExactSpelling = true)]
        extern internal static void interruptApplication(IntPtr application);

        /// <summary> Resets a termination flag that was set by interruptApplication so that it is not checked periodically during to abort a generate operation </summary>
        /// <param name="application"> a pointer to the application state returned by CreateApplication </param>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "resetApplicationInterrupt", ExactSpelling = true)]
        extern internal static void resetApplicationInterrupt(IntPtr application);

        /// <summary> Deletes the global application context </summary>
        /// <param name="application"> a pointer to the application state returned by CreateApplication </param>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "deleteApplication", ExactSpelling = true)]
        extern internal static void deleteApplication(IntPtr application);


        /// <summary>
        /// cmbPath crosses as UTF-16 because of CharSet.Unicode. Besides the returned info handle,
        /// the call reports an error code and a protobuf buffer with its byte count; that buffer
        /// can go to ProtoDeserialize, which frees it. The accessors from isTClass to contours take
        /// the returned handle, and deleteCmbInfo receives it last.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "createCmbInfo", ExactSpelling = true)]
        extern internal static IntPtr createCmbInfo(string cmbPath, out int err, out IntPtr protoResponseMessage, out int nProtoResponseMessageCount);


        /// <summary>
        /// This query and the other bool-returning info queries down to usesSPMCEstimator use the
        /// default 4-byte BOOL return marshalling.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isTClass", ExactSpelling = true)]
        extern internal static bool isTClass(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isPClass", ExactSpelling = true)]
        extern internal static bool isPClass(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isSClass", ExactSpelling = true)]
        extern internal static bool isSClass(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isMClass", ExactSpelling = true)]
        extern internal static bool isMClass(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isDClass", ExactSpelling = true)]
        extern internal static bool isDClass(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "usesMMCEstimator", ExactSpelling = true)]
        extern internal static bool usesMMCEstimator(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "usesSPMCEstimator", ExactSpelling = true)]
        extern internal static bool usesSPMCEstimator(IntPtr info);

        /// <summary>
        /// Returns a raw pointer rather than a marshalled string, so the caller chooses how to read
        /// the text at that address.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "packString", ExactSpelling = true)]
        extern internal static IntPtr packString(IntPtr info);

        /// <summary>
        /// This and the other accessors that fill a StringBuilder pass no length. The marshaller
        /// hands native code a buffer sized from the builder's Capacity, so the caller must
        /// allocate enough capacity for the longest value plus its terminator.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "comment", ExactSpelling = true)]
        extern internal static void comment(IntPtr info, StringBuilder comment);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "machineType", ExactSpelling = true)]
        extern internal static void machineType(IntPtr info, StringBuilder result);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "partMaterial", ExactSpelling = true)]
        extern internal static void partMaterial(IntPtr info, StringBuilder result);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "partTip", ExactSpelling = true)]
        extern internal static void partTip(IntPtr info, StringBuilder result);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "partTipLabel", ExactSpelling = true)]
        extern internal static void partTipLabel(IntPtr info, StringBuilder result);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "supportMaterial", ExactSpelling = true)]
        extern internal static void supportMaterial(IntPtr info, StringBuilder result);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "supportTip", ExactSpelling = true)]
        extern internal static void supportTip(IntPtr info, StringBuilder result);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "supportTipLabel", ExactSpelling = true)]
        extern internal static void supportTipLabel(IntPtr info, StringBuilder result);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "color", ExactSpelling = true)]
        extern internal static void color(IntPtr info, StringBuilder result);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "buildVersion", ExactSpelling = true)]
        extern internal static void buildVersion(IntPtr info, StringBuilder result);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "buildMode", ExactSpelling = true)]
        extern internal static void buildMode(IntPtr info, StringBuilder result);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "partBuildStyle", ExactSpelling = true)]
        extern internal static void partBuildStyle(IntPtr info, StringBuilder result);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "guid", ExactSpelling = true)]
        extern internal static void guid(IntPtr info, StringBuilder result);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "userName", ExactSpelling = true)]
        extern internal static void userName(IntPtr info, StringBuilder result);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "ctrlrVersion", ExactSpelling = true)]
        extern internal static void ctrlrVersion(IntPtr info, StringBuilder result);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "mdlrSerialNum", ExactSpelling = true)]
        extern internal static void mdlrSerialNum(IntPtr info, StringBuilder result);

        /// <summary>
        /// Returns a single double; sliceHeights further down is the variant that reports a count
        /// and a pointer.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "sliceHeight", ExactSpelling = true)]
        extern internal static double sliceHeight(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "majorVersion", ExactSpelling = true)]
        extern internal static int majorVersion(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "minorVersion", ExactSpelling = true)]
        extern internal static int minorVersion(IntPtr info);

        /// <summary>
        /// Returns a plain int rather than bool, as cmbLock and hasVarWidth do, so no BOOL
        /// conversion takes place and callers interpret the integer themselves.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "confidential", ExactSpelling = true)]
        extern internal static int confidential(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "cmbLock", ExactSpelling = true)]
        extern internal static int cmbLock(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "hasVarWidth", ExactSpelling = true)]
        extern internal static int hasVarWidth(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "timeEstimate", ExactSpelling = true)]
        extern internal static double timeEstimate(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "partVolume", ExactSpelling = true)]
        extern internal static double partVolume(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "supportVolume", ExactSpelling = true)]
        extern internal static double supportVolume(IntPtr info);

        /// <summary>
        /// The three shrink values and the three shift values come back one axis per call, each as
        /// a double.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "xShrink", ExactSpelling = true)]
        extern internal static double xShrink(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "yShrink", ExactSpelling = true)]
        extern internal static double yShrink(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "zShrink", ExactSpelling = true)]
        extern internal static double zShrink(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "xShift", ExactSpelling = true)]
        extern internal static double xShift(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "yShift", ExactSpelling = true)]
        extern internal static double yShift(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "zShift", ExactSpelling = true)]
        extern internal static double zShift(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "towerType", ExactSpelling = true)]
        extern internal static int towerType(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "numLayers", ExactSpelling = true)]
        extern internal static int numLayers(IntPtr info);

        /// <summary>
        /// The enum return is read as its underlying integer, so an unknown native value still
        /// produces a SlicerType value that matches no named member.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "slicerType", ExactSpelling = true)]
        extern internal static SlicerType slicerType(IntPtr info);

        /// <summary>
        /// A double[,] is blittable and is pinned for the call, so whatever native code writes
        /// lands directly in the caller's array in row-major order. The caller picks the
        /// dimensions, and they must hold everything the native side writes.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "boundingBox", ExactSpelling = true)]
        extern internal static void boundingBox(IntPtr info, double[,] boundingBox);

        /// <summary>
        /// Returns nHeights together with a pointer to the data, so the caller copies nHeights
        /// elements from sliceHeights itself.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "sliceHeights", ExactSpelling = true)]
        extern internal static void sliceHeights(IntPtr info, out int nHeights, out IntPtr sliceHeights);

        /// <summary>
        /// Same count-plus-pointer shape as sliceHeights: nVolumes elements are read from pVolumes
        /// by the caller.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "extruderVolumes", ExactSpelling = true)]
        extern internal static void extruderVolumes(IntPtr info, out int nVolumes, out IntPtr pVolumes);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "numExtruders", ExactSpelling = true)]
        extern internal static int numExtruders(IntPtr info);

        /// <summary>
        /// One call per extruder index. The tip StringBuilder follows the capacity rule above, and
        /// the remaining outputs are plain out values.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getExtruderDetails", ExactSpelling = true)]
        extern internal static void getExtruderDetails(IntPtr info, int nExtruder, out float sliceHeight, StringBuilder tip, out int matId, out float temperatureOffset);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "ovenTempOffset", ExactSpelling = true)]
        extern internal static float ovenTempOffset(IntPtr info);

        /// <summary>
        /// The time estimates and user-defined floats come back as single-precision floats, unlike
        /// timeEstimate, which returns a double.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "timeEstExtrusion", ExactSpelling = true)]
        extern internal static float timeEstExtrusion(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "timeEstGlueless", ExactSpelling = true)]
        extern internal static float timeEstGlueless(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "timeEstSwap", ExactSpelling = true)]
        extern internal static float timeEstSwap(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "userDefinedFloat1", ExactSpelling = true)]
        extern internal static float userDefinedFloat1(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "userDefinedFloat2", ExactSpelling = true)]
        extern internal static float userDefinedFloat2(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "userDefinedFloat3", ExactSpelling = true)]
        extern internal static float userDefinedFloat3(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "topMaterialChangeLayer", ExactSpelling = true)]
        extern internal static int topMaterialChangeLayer(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "userDefinedInt1", ExactSpelling = true)]
        extern internal static int userDefinedInt1(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "userDefinedInt2", ExactSpelling = true)]
        extern internal static int userDefinedInt2(IntPtr info);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "userDefinedInt3", ExactSpelling = true)]
        extern internal static int userDefinedInt3(IntPtr info);

        /// <summary>
        /// The user-defined strings use the same caller-sized StringBuilder buffers as the other
        /// text accessors.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "userDefinedString1", ExactSpelling = true)]
        extern internal static void userDefinedString1(IntPtr info, StringBuilder result);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "userDefinedString2", ExactSpelling = true)]
        extern internal static void userDefinedString2(IntPtr info, StringBuilder result);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "userDefinedString3", ExactSpelling = true)]
        extern internal static void userDefinedString3(IntPtr info, StringBuilder result);

        /// <summary>
        /// Reports two count-plus-pointer pairs, numContour with contourCounts and numPts with
        /// contourPts, which the caller reads separately.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "contours", ExactSpelling = true)]
        extern internal static void contours(IntPtr info, out int numContour, out IntPtr contourCounts, out int numPts, out IntPtr contourPts);

        /// <summary>
        /// Pair each successful createCmbInfo with exactly one call here, after the last accessor
        /// call on that handle.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "deleteCmbInfo", ExactSpelling = true)]
        extern internal static void deleteCmbInfo(IntPtr info);


        /// <summary>
        /// The paths cross as UTF-16, each bool as a 4-byte BOOL, and dx and dy as single-precision
        /// floats. The output StringBuilder again relies on the caller's Capacity.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "compareCmbs", ExactSpelling = true)]
        extern internal static int compareCmbs(string cmbPath1, string cmbPath2, StringBuilder output, double tol, 
            string diffsFilePath, double zTol, string zHeightFilePath, bool modelOnly, double beadAreaTol, 
            bool doAreaDiffs, bool doModeDiffs, float dx, float dy, bool footprint);

        /// <summary>
        /// The returned pack handle is consumed by addPlacementInfo, createValidationOperation and
        /// createMergeOperation, and released through deletePack.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "createPack", ExactSpelling = true)]
        extern internal static IntPtr createPack();

        /// <summary>
        /// Called once per CMB placed in the pack, with its offsets, rotation about Z and deltas in
        /// double precision.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "addPlacementInfo", ExactSpelling = true)]
        extern internal static void addPlacementInfo(IntPtr pack, string cmbName, double offsetX, double offsetY, double rotationInZ, double deltaX, double deltaY);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "deletePack", ExactSpelling = true)]
        extern internal static void deletePack(IntPtr pack);

        /// <summary>
        /// Needs both an application handle and a pack handle, so createApplication and createPack
        /// must have succeeded before this call. The result goes to validateSilhouettes and then to
        /// deleteValidationOperation.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "createValidationOperation", ExactSpelling = true)]
        extern internal static IntPtr createValidationOperation(IntPtr application, IntPtr pack, double envX, double envY, double partGutter);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "deleteValidationOperation", ExactSpelling = true)]
        extern internal static void deleteValidationOperation(IntPtr operation);

        /// <summary>
        /// Reports its results as a count plus a pointer, the same shape that getCmbZPauses uses.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "validateSilhouettes", ExactSpelling = true)]
        extern internal static void validateSilhouettes(IntPtr operation, out int numZPauses, out IntPtr layerZPauses);


        /// <summary>
        /// The buffer length travels alongside the StringBuilder, so nResultLength should not
        /// exceed the builder's Capacity, or the bound the callee relies on is larger than the real
        /// buffer.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "updatePassword", ExactSpelling = true)]
        extern internal static void updatePassword(StringBuilder wcResult, int nResultLength);

        /// <summary>
        /// Takes an output path and returns a BOOL-marshalled flag; nothing is marshalled back
        /// except that flag.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "GetAllMaterialsJson", ExactSpelling = true)]
        extern internal static bool GetAllMaterialsJson(string jsonPath);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "GetPrinterFamiliesJson", ExactSpelling = true)]
        extern internal static bool GetPrinterFamiliesJson(string jsonPath);

        /// <summary>
        /// Declared private so that callers go through the same-named internal wrapper, which
        /// converts and frees the string array with ToManagedArray.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "requiredParameters", ExactSpelling = true)]
        extern private static int requiredParameters(IntPtr application, int operation, string modelerType, out IntPtr unmanagedStringArray, out int unmanagedStringArrayCount);

        /// <summary>
        /// Private for the same reason as requiredParameters; the wrapper requiredAliases performs
        /// the conversion and the freeing.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "requiredAliases", ExactSpelling = true)]
        extern private static int requiredAliases(IntPtr application, int operation, string modelerType, out IntPtr unmanagedStringArray, out int unmanagedStringArrayCount);

        /// <summary>
        /// Takes the operations array and its length as separate arguments; generateSlices fills
        /// the length from operations.Length so that the two cannot disagree.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getSlices", ExactSpelling = true)]
        extern internal static int getSlices(IntPtr application, string parametersFile, int[] operations, int numberOfOperations, string stlName,
            string jobPath, string jobName, bool unitsMM, bool noisy, bool logState, out IntPtr protoResponseMessage, out int nProtoResponseMessageCount);

        /// <summary>
        /// initialProcessingStage is an int here; generateCMB casts a ProcessingStageType into it.
        /// The insightError pointer is returned to the caller without being read or freed in this
        /// class.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "generate", ExactSpelling = true)]
        extern internal static int generate(IntPtr application, string user, string parametersFile, int operation, string stlName,
            string jobPath, string jobName, bool unitsMM, bool noisy, bool logState, int initialProcessingStage,
            out IntPtr insightError, out IntPtr protoResponseMessage, out int nProtoResponseMessageCount);

        /// <summary>
        /// Returns only an int code; the result is written to outputFilePath by the native side.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "generateMultiextruderTowerBaseStl", ExactSpelling = true)]
        extern internal static int generateMultiextruderTowerBaseStl(IntPtr application, string parametersFile, double towerHeight, string outputFilePath);

        /// <summary>
        /// rotAngles is a pinned double[,] in this and the following orientation calls, so values
        /// written by native code are visible in the caller's array once the call returns.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "minimumSupportVolume", ExactSpelling = true)]
        extern internal static int minimumSupportVolume(IntPtr application, string stlFile, bool unitsMM, double minSelfSupportAngle, double[,] rotAngles, double envX, double envY, double envZ);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "maximumHorizontalArea", ExactSpelling = true)]
        extern internal static int maximumHorizontalArea(IntPtr application, string stlFile, bool unitsMM, double[,] rotAngles);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "bestPartFinish", ExactSpelling = true)]
        extern internal static int bestPartFinish(IntPtr application, string stlFile, bool unitsMM, double[,] rotAngles);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "autoFitEnvelope", ExactSpelling = true)]
        extern internal static int autoFitEnvelope(IntPtr application, string stlFile, bool unitsMM, double[,] rotAngles, double envX, double envY, double envZ);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "dimensionalAccuracy", ExactSpelling = true)]
        extern internal static int dimensionalAccuracy(IntPtr application, string stlFile, bool unitsMM, double[,] rotAngles, double envX, double envY, double envZ);

        /// <summary>
        /// Same count-plus-pointer output as validateSilhouettes, but it reads from a CMB path
        /// instead of from a validation operation handle.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getCmbZPauses", ExactSpelling = true)]
        extern internal static int getCmbZPauses(IntPtr application, string wcCmbPath, out int numZPauses, out IntPtr layerZPauses);

        /// <summary>
        /// The image bytes come back as byteCount and imagePtr. These match the byteCount and
        /// byte[] parameters of addImage, so an image read here can be copied with Marshal.Copy and
        /// passed on to a merge.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getCmbImage", ExactSpelling = true)]
        extern internal static int getCmbImage(IntPtr application, string wcCmbPath, int imageIndex, out int totalImages, StringBuilder imageName,
            out CmbImageType imgType, out CmbImageContent imgContent, out int width, out int height, out int byteCount, out IntPtr imagePtr);

        /// <summary>
        /// The three callbacks are arguments to this call, so the marshaller keeps them alive while
        /// it runs. Handlers built inline are fine as long as native code does not keep the
        /// pointers after it returns.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "readCmbMoves", ExactSpelling = true)]
        extern internal static int readCmbMoves(IntPtr app, string wcCmbPath,
            [MarshalAs(UnmanagedType.FunctionPtr)] NewLayerCallback layerCallback,
            [MarshalAs(UnmanagedType.FunctionPtr)] NewMoveCallback moveCallback,
            [MarshalAs(UnmanagedType.FunctionPtr)] NewToolpathCallback toolpathCallback);

        /// <summary>
        /// This import and the ones after it up to modelerCmbVersionChar omit ExactSpelling. With
        /// CharSet.Unicode, the runtime on Windows first looks for the entry name with a W suffix
        /// and then for the plain name.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "modelerCanAcceptBuildModeChar")]
        extern internal static bool modelerCanAcceptBuildModeChar(string wcModelerType);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isModelerTClassChar")]
        extern internal static bool isModelerTClassChar(string wcModelerType);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isModelerTNotVT2ClassChar")]
        extern internal static bool isModelerTNotVT2ClassChar(string wcModelerType);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isModelerVT2ClassChar")]
        extern internal static bool isModelerVT2ClassChar(string wcModelerType);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isCompatibleVT2ModelerChar")]
        extern internal static bool isCompatibleVT2ModelerChar(string wcModelerType1, string wcModelerType2);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isModelerScrewPumpClassChar")]
        extern internal static bool isModelerScrewPumpClassChar(string wcModelerType);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isModelerHorizontalClassChar")]
        extern internal static bool isModelerHorizontalClassChar(string wcModelerType);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isModelerPClassChar")]
        extern internal static bool isModelerPClassChar(string wcModelerType);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isModelerPNotHClassChar")]
        extern internal static bool isModelerPNotHClassChar(string wcModelerType);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isModelerHClassChar")]
        extern internal static bool isModelerHClassChar(string wcModelerType);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isModelerUPrintClassChar")]
        extern internal static bool isModelerUPrintClassChar(string wcModelerType);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "supportsCertifiedCMBChar")]
        extern internal static bool supportsCertifiedCMBChar(string wcModelerType);

        /// <summary>
        /// Takes a major and minor version pair, the same shape that modelerCmbVersionChar produces
        /// and that majorVersion and minorVersion return for a CMB info handle.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "cmbVersionSupportsLockingChar")]
        extern internal static bool cmbVersionSupportsLockingChar(int nMajor, int nMinor);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isModelerQMClassChar")]
        extern internal static bool isModelerQMClassChar(string wcModelerType);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isModelerSClassChar")]
        extern internal static bool isModelerSClassChar(string wcModelerType);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isModelerDClassChar")]
        extern internal static bool isModelerDClassChar(string wcModelerType);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isModelerNineHundredsClassChar")]
        extern internal static bool isModelerNineHundredsClassChar(string wcModelerType);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isCameraSupportedChar")]
        extern internal static bool isCameraSupportedChar(string wcModelerType);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "isSeparateBaseSupportedChar")]
        extern internal static bool isSeparateBaseSupportedChar(string wcModelerType);

        /// <summary>
        /// Returns both version parts through out parameters instead of through a return value.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "modelerCmbVersionChar")]
        extern internal static void modelerCmbVersionChar(string wcModelerType, out int pMajor, out int pMinor);

        /// <summary>
        /// change is passed by ref, so its incoming value is read and native code may overwrite it;
        /// the four doubles are outputs only.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "findTopMaterialChangeFromCmb", ExactSpelling = true)]
        extern internal static int findTopMaterialChangeFromCmb(IntPtr application, ref int change, string filePath,
            out double zFirstLayer, out double zSecondLayer, out double zShrink,
            out double firstLayerBeadArea, bool fullHeightSacPart, int maxLayers);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "modelerSupportsVariableWidthRoadsChar")]
        extern internal static bool modelerSupportsVariableWidthRoadsChar(string wcModelerType);

        /// <summary>
        /// These three layer-Z calls take no handle, so they address layer state kept inside the
        /// library rather than state attached to any handle passed from this class.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getLayerZDelta")]
        extern internal static double getLayerZDelta(int layer);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getLayerZAbsolute")]
        extern internal static double getLayerZAbsolute(int layer);

        /// <summary>
        /// Writes both the per-layer delta dz and the absolute z for the given layer in a single
        /// call.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "setLayerZDelta")]
        extern internal static void setLayerZDelta(int layer, double dz, double z);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "shouldUseSeparateBaseForSacTowerChar")]
        extern internal static bool shouldUseSeparateBaseForSacTowerChar(string modelerType, double zHeight, double towerHt, string partMaterial);

        /// <summary>
        /// Both path StringBuilders share one maxLength, so each needs a Capacity of at least
        /// maxLength. The two ref bools carry values in and may be changed on return.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "findSacrificeCMBTemplates")]
        extern internal static int findSacrificeCMBTemplates(IntPtr application, string wcModelerType, string wcPartMaterial,
            double zHeight, double partHeight, CmbTowerType towerType,
            StringBuilder wcTowerFilePath, StringBuilder wcTowerBaseFilePath, int maxLength,
            ref bool separateBase, ref bool preserveSourceBeadModes,
            int numLayers);

        /// <summary>
        /// Each of the three limits is passed by ref and filled by native code; their values on
        /// entry are also passed across.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getSacTowerHeightsLimitsChar")]
        extern internal static void getSacTowerHeightsLimitsChar(ref double noBaseSacTowerHeightLimit, ref double smallSacTowerHeightLimit, ref double largeSacTowerHeightLimit);

        /// <summary>
        /// Like the layer-Z calls, these layer material flag functions and the two init functions
        /// below take no handle, and they exchange flags for up to maxlayers layers.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getLayerMaterialFlags", ExactSpelling = true)]
        extern internal static void getLayerMaterialFlags(out IntPtr layerFlags, int maxlayers);

        /// <summary>
        /// The int[] is blittable and pinned, so native code reads the caller's array in place for
        /// the duration of the call.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "setLayerMaterialFlags", ExactSpelling = true)]
        extern internal static void setLayerMaterialFlags(int[] layerFlags, int maxlayers);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "initLayerMaterialsChar", ExactSpelling = true)]
        extern internal static void initLayerMaterialsChar(int maxLayers);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "initLayerHeightsChar", ExactSpelling = true)]
        extern internal static void initLayerHeightsChar(int maxLayers);

        /// <summary>
        /// Fills towerName without being told its length, so the StringBuilder capacity rule
        /// applies here as well.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "makeSacrificeCMBName", ExactSpelling = true)]
        extern internal static int makeSacrificeCMBName(IntPtr application, int towerType, string suffix, StringBuilder towerName);

        /// <summary>
        /// Returns a protobuf response buffer; makeTowerCMB wraps this call and deserializes that
        /// buffer.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "makeSacrificeTowerCMB", ExactSpelling = true)]
        extern internal static int makeSacrificeTowerCMB(IntPtr application, string infoTemplateCmbPath, string towerCmbPath,
            int numLayers, int upperLayer, double zHeight, double zFirstLayer, double zSecondLayer, double zShrink, double firstLayerBeadArea,
            int towerType, int towerHeight,
            int numSupportFirstLayers, bool supportOnEveryLayer, int towerSupportHeight,
            out IntPtr protoResponseMessage, out int nProtoResponseMessageCount);

        /// <summary>
        /// packCmbList and numCmbsInPack travel separately, so the caller must keep the count
        /// consistent with the array; makeMultiExtTowerCMB wraps this call.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "makeMultiExtruderTowerCmb", ExactSpelling = true)]
        extern internal static int makeMultiExtruderTowerCmb(IntPtr application, string wParametersFile, string[] packCmbList, int numCmbsInPack, int towerHeightType, string towerCmbPath,
            out IntPtr protoResponseMessage, out int nProtoResponseMessageCount);

        /// <summary>
        /// requiredExtruders treats a non-negative return value as the number of extruders. It
        /// reads extruders as a contiguous block of CmbExtruderWithSliceHt structures, one per
        /// extruder.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getCompatibilityAndExtruders", ExactSpelling = true)]
        extern internal static int getCompatibilityAndExtruders(IntPtr application, string[] packCmbList, int numCmbsInPack, out bool isPackCompatible, out IntPtr extruders);

        /// <summary>
        /// zPauses is passed with a separate zPausesCount, and the bools cross as 4-byte BOOLs. The
        /// returned options handle goes to createMergeOperation and is later passed to
        /// deleteMergeOptions.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "createMergeOptions", ExactSpelling = true)]
        extern internal static IntPtr createMergeOptions(string modelerType, string jobFilename, string comment, string cmbVersion, int mergeMethod,
            bool estimateOnly, int zPausesCount, int[] zPauses, bool confidential, string userId, bool cmbLock, string modelerSerialNumber,
            string controllerSWVersion, double simulationSegmentLength, string simulationUnits, string simulationBuildMode, string simulationOutputFile);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "deleteMergeOptions", ExactSpelling = true)]
        extern internal static void deleteMergeOptions(IntPtr options);

        /// <summary>
        /// Combines the application, pack and options handles, so all three must already exist
        /// before this call.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "createMergeOperation", ExactSpelling = true)]
        extern internal static IntPtr createMergeOperation(IntPtr application, IntPtr pack, IntPtr options);

        /// <summary>
        /// byteCount is passed separately from data, so it must not exceed data.Length, or native
        /// code reads past the end of the pinned array.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "addImage", ExactSpelling = true)]
        extern internal static void addImage(IntPtr operation, CmbImageType imgType, CmbImageContent imgContent, int width, int height, string name, int byteCount, byte[] data);

        /// <summary>
        /// Returns a protobuf response buffer and count, which suit ProtoDeserialize.
        /// </summary>
        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "merge", ExactSpelling = true)]
        extern internal static void merge(IntPtr operation, string configPath, bool directConfig, out IntPtr protoResponseMessage, out int nProtoResponseMessageCount);

        [DllImport("peldenor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "deleteMergeOperation", ExactSpelling = true)]
        extern internal static void deleteMergeOperation(IntPtr operation);

        #region [ Static Methods ]

        /// <summary>
        /// Takes ownership of the native buffer: the buffer is freed whether the method succeeds or
        /// throws, so the caller must not touch the pointer afterwards. A null pointer or a
        /// non-positive count is rejected before any copy, and Marshal.FreeCoTaskMem ignores a null
        /// pointer. For example, a count of 12 copies exactly 12 bytes into a managed array, and
        /// protobuf-net decodes T from that array.
        /// </summary>
        public static T ProtoDeserialize<T>(IntPtr protoResponseMessage, int nProtoResponseMessageCount) where T : class
        {
            if(protoResponseMessage == IntPtr.Zero || nProtoResponseMessageCount <= 0)
            {
                // Frees the buffer even on this failure path, so a non-null pointer that arrives
                // with a zero count is still released.
                Marshal.FreeCoTaskMem(protoResponseMessage);
                throw new InteropException("Failed to get a response message from the api!");
            }
            // The bytes are copied into managed memory first so that the native buffer can be
            // freed before deserialization starts.
            var msg_bytes = new Byte[nProtoResponseMessageCount];
            Marshal.Copy(protoResponseMessage, msg_bytes, 0, nProtoResponseMessageCount);
            Marshal.FreeCoTaskMem(protoResponseMessage);
            using(var ms = new System.IO.MemoryStream(msg_bytes))
            {
                // Deserialize reads the whole stream; the using block disposes the MemoryStream
                // whether decoding returns or throws.
                return ProtoBuf.Serializer.Deserialize<T>(ms);
            }
        }

        /// <summary>
        /// Expects an unmanaged array of string pointers. Each non-null entry is read as a
        /// null-terminated single-byte string and freed, and then the pointer array itself is
        /// freed. For example, a count of 3 holding pointers p0, zero and p2 yields the strings at
        /// p0 and p2 with null in the middle slot; p0, p2 and the outer array are freed.
        /// </summary>
        private static void MarshallFromUnManagedStrArray2ManagedStrArray(IntPtr pUnmanagedStringArray, int unmanagedStringArrayCount, out string[] managedStringArray)
        {
            // Create a managed array of pointers to unamanaged strings.
            IntPtr[] unmanagedStrPtrsArray = new IntPtr[unmanagedStringArrayCount];
            // Allocated up front so that every slot exists even when a pointer turns out to be
            // null.
            managedStringArray = new string[unmanagedStringArrayCount];

            // Copy the array of pointers to the unmanaged strings into a managed array of pointers to unmanaged strings.
            Marshal.Copy(pUnmanagedStringArray, unmanagedStrPtrsArray, 0, unmanagedStringArrayCount);
            // Copy the unmanaged strings into ther managed array representation of the contents..
            for (int i = 0; i < unmanagedStringArrayCount; i++)
            {
                // Null pointers are skipped, because reading or freeing a zero address would be
                // meaningless; they become null entries instead.
                if (unmanagedStrPtrsArray[i] != IntPtr.Zero)
                {
                    // Read with PtrToStringAnsi, not as UTF-16, even though the import that
                    // produced the array uses CharSet.Unicode for its own string arguments.
                    managedStringArray[i] = Marshal.PtrToStringAnsi(unmanagedStrPtrsArray[i]);
                    // Free the unamanged string representation.
                    Marshal.FreeCoTaskMem(unmanagedStrPtrsArray[i]);
                }
                else
                {
                    managedStringArray[i] = null;
                }
            }
            // The outer pointer array is freed last, after every element pointer has been copied
            // out of it.
            Marshal.FreeCoTaskMem(pUnmanagedStringArray);
        }

        /// <summary>
        /// Checks the pointer and count before converting. A null pointer throws even when the
        /// count is 0, because that check comes first. A non-null pointer with count 0 returns an
        /// empty array, and any positive count goes through the element-by-element conversion.
        /// </summary>
        private static string[] ToManagedArray(IntPtr pUnmanagedStringArray, int unmanagedStringArrayCount)
        {
            if (pUnmanagedStringArray == IntPtr.Zero || unmanagedStringArrayCount < 0)
            {
                throw new InteropException("Failed to get array data from api!");
            }
            if(unmanagedStringArrayCount == 0)
            {
                return new string[0];
            }
            string[] requiredParameters = null;
            // Delegates the copying and the freeing of each string and of the outer array to the
            // method above.
            PeldenorInterop.MarshallFromUnManagedStrArray2ManagedStrArray(pUnmanagedStringArray, unmanagedStringArrayCount, out requiredParameters);
            return requiredParameters;
        }

        /// <summary>
        /// Reads a contiguous block of structures, not an array of pointers. Element i starts at
        /// base plus i times the marshalled size: with a 40-byte structure, element 2 sits at base
        /// + 80.
        /// </summary>
        private static void MarshallExtruderInfo(IntPtr pUnmanagedExtruderArray, int unmanagedExtruderCount, out CmbExtruderWithSliceHt[] managedExtruderArray)
        {
            managedExtruderArray = new CmbExtruderWithSliceHt[unmanagedExtruderCount];

            // Uses the marshalled size of the structure rather than the managed size, so the
            // stride matches its native layout.
            var cmbInfoSize = Marshal.SizeOf(typeof(CmbExtruderWithSliceHt));
            // Free the array of pointer to the unmanged structure & Copy the unmanaged structure into managed class
            for (int i = 0; i < unmanagedExtruderCount; i++)
            {
                // The address is computed through ToInt64, so the offset arithmetic is done in 64
                // bits before the pointer is rebuilt.
                IntPtr ptrToCmbInfoAtIndex = new IntPtr(pUnmanagedExtruderArray.ToInt64() + i * cmbInfoSize);

                // PtrToStructure copies the values into a new managed object, so the native block
                // can be freed once the loop ends.
                managedExtruderArray[i] = (CmbExtruderWithSliceHt)Marshal.PtrToStructure(ptrToCmbInfoAtIndex, typeof(CmbExtruderWithSliceHt));
            }

            // Releases the whole block with one free, because it was read as a single allocation.
            Marshal.FreeCoTaskMem(pUnmanagedExtruderArray);
        }
      

        #endregion

        #region [ Inteface Function Call Helpers ]

        /// <summary>
        /// Runs the native generate call and turns its protobuf buffer into a GenerateCmbResponse.
        /// The native return code appears only in the exception raised when no buffer comes back.
        /// When a buffer is present it is deserialized whatever the code, so callers look at the
        /// response contents for the outcome.
        /// </summary>
        internal static GenerateCmbResponse generateCMB(IntPtr application, string user, string parametersFile, int operation, string stlName,
            string jobPath, string jobName, bool unitsMM, bool noisy, bool logState, ProcessingStageType initialProcessingStage,
            out System.IntPtr insightError)
        {
            // Initialised so that the pointer and count hold defined values before the out
            // parameters are filled.
            IntPtr protoResponseMessage = IntPtr.Zero;
            int nProtoResponseMessageCount = 0;

            // The processing stage enum is cast to int to match the native signature, and
            // insightError is passed straight through to the caller.
            var retVal = PeldenorInterop.generate(application, user, parametersFile, operation, stlName,
                                                       jobPath, jobName, unitsMM, noisy, logState, (int)initialProcessingStage,
                                                       out insightError,
                                                       out protoResponseMessage,
                                                       out nProtoResponseMessageCount);

            // Checked here before ProtoDeserialize, which makes the same check, so that a failure
            // carries the native code and the operation in an OperationException instead of a
            // generic InteropException.
            if ((IntPtr.Zero == protoResponseMessage) || (nProtoResponseMessageCount <= 0))
            {
                Marshal.FreeCoTaskMem(protoResponseMessage);
                // The message includes the operation number, the STL name and the native return
                // code for diagnosis.
                throw new OperationException(retVal, $"Operation failed: {operation} File: {stlName} Code: {retVal} Details: Failed to receive a DLL response from Get Slices operation");

            }
            // Passes ownership of the buffer to ProtoDeserialize, which frees it.
            return ProtoDeserialize<GenerateCmbResponse>(protoResponseMessage, nProtoResponseMessageCount);
        }

        /// <summary>
        /// Same pattern as generateCMB for several operations at once. operations must be non-null,
        /// because its Length is read to supply the native count.
        /// </summary>
        internal static GenerateSlicesResponse generateSlices(IntPtr application, string parametersFile, int[] operations,
            string stlName, string jobPath, string jobName, bool unitsMM, bool noisy, bool logState)
        {
            IntPtr protoMessage = IntPtr.Zero;
            int nProtoMessageCount = 0;
            // Passing operations.Length as the count keeps the number of operations the native
            // side reads equal to the managed array size.
            var retVal = PeldenorInterop.getSlices(application, parametersFile,
                                                operations, operations.Length, stlName,
                                                jobPath, jobName, unitsMM, noisy, logState,
                                                out protoMessage,
                                                out nProtoMessageCount);
            // Treats a missing pointer or a non-positive count as failure before deserializing,
            // and frees any pointer that was returned.
            if ((IntPtr.Zero == protoMessage) || (nProtoMessageCount <= 0))
            {
                Marshal.FreeCoTaskMem(protoMessage);
                // Lists the requested operations joined by commas; for example, operations {2, 5}
                // appear as "2, 5" in the message.
                throw new OperationException(retVal, "Operation failed: " + string.Join(", ", operations) + " File: " + stlName + " Code: " + retVal + " Details: Failed to receive a DLL response from Get Slices operation");
            }
            return ProtoDeserialize<GenerateSlicesResponse>(protoMessage, nProtoMessageCount);
        }

        /// <summary>
        /// Forwards every argument unchanged to makeSacrificeTowerCMB and deserializes the returned
        /// buffer as a GeneratePurgePartResponse.
        /// </summary>
        internal static GeneratePurgePartResponse makeTowerCMB(IntPtr application, string infoTemplateCmbPath, string towerCmbPath,
            int numLayers, int upperLayer, double zHeight, double zFirstLayer, double zSecondLayer, double zShrink, double firstLayerBeadArea,
            int towerType, int towerHeight,
            int numSupportFirstLayers, bool supportOnEveryLayer, int towerSupportHeight)
        {
            IntPtr protoMessage = IntPtr.Zero;
            int nProtoMessageCount = 0;
            // The response pointer and count come back through out parameters; the int return
            // value is used only when building the exception.
            var retVal = PeldenorInterop.makeSacrificeTowerCMB(application, infoTemplateCmbPath, towerCmbPath,
                numLayers, upperLayer, zHeight, zFirstLayer, zSecondLayer, zShrink, firstLayerBeadArea,
                towerType, towerHeight,
                numSupportFirstLayers, supportOnEveryLayer, towerSupportHeight,
                out protoMessage,
                out nProtoMessageCount);
            // A missing buffer or a count of zero or less turns into an OperationException
            // carrying the native code.
            if((IntPtr.Zero == protoMessage) || (nProtoMessageCount <= 0))
            {
                Marshal.FreeCoTaskMem(protoMessage);
                throw new OperationException(retVal, "makeSacrificeTowerCMB failed. Code: " + retVal);
            }

            return ProtoDeserialize<GeneratePurgePartResponse>(protoMessage, nProtoMessageCount);

        }

        /// <summary>
        /// Same flow as makeTowerCMB, for the multi-extruder tower. numCmbsInPack is taken from the
        /// caller rather than from packCmbList.Length, so the two must agree.
        /// </summary>
        internal static GeneratePurgePartResponse makeMultiExtTowerCMB(IntPtr application, string wParametersFile, string[] packCmbList, int numCmbsInPack, int towerHeightType, string towerCmbPath)
        {
            IntPtr protoMessage = IntPtr.Zero;
            int nProtoMessageCount = 0;
            // The response pointer and count come back through out parameters; only they decide
            // between returning a result and throwing.
            var retVal = PeldenorInterop.makeMultiExtruderTowerCmb(application, wParametersFile, packCmbList, numCmbsInPack, towerHeightType, towerCmbPath,
                out protoMessage,
                out nProtoMessageCount);
            if ((IntPtr.Zero == protoMessage) || (nProtoMessageCount <= 0))
            {
                Marshal.FreeCoTaskMem(protoMessage);
                throw new OperationException(retVal, "makeMultiExtruderTowerCmb failed. Code: " + retVal);
            }

            return ProtoDeserialize<GeneratePurgePartResponse>(protoMessage, nProtoMessageCount);

        }


        /// <summary>
        /// Shares its name with the private extern. The call below binds to the extern because it
        /// passes two out arguments, which only the extern's signature accepts.
        /// </summary>
        internal static string[] requiredParameters(IntPtr application, int operation, string modelerType)
        {
            int unmangedStringArrayCount = 0;
            IntPtr pUnmanagedStringArray;

            // A negative result means failure. Any other value is ignored, and the out count alone
            // determines how many strings are read.
            var retVal = requiredParameters(application, operation, modelerType, out pUnmanagedStringArray, out unmangedStringArrayCount);
            if (retVal < 0)
            {
                throw new InteropException("Failed to get required parameters from api!");
            }
            // ToManagedArray also rejects a null pointer and frees every string together with the
            // array.
            return PeldenorInterop.ToManagedArray(pUnmanagedStringArray, unmangedStringArrayCount);
        }

        /// <summary>
        /// Mirrors requiredParameters for aliases, with the same overload resolution to the private
        /// extern.
        /// </summary>
        internal static string[] requiredAliases(IntPtr application, int operation, string modelerType)
        {
            int unmangedStringArrayCount = 0;
            IntPtr pUnmanagedStringArray;

            // Fails only on a negative return; on success the out pointer and count drive the
            // conversion.
            var retVal = requiredAliases(application, operation, modelerType, out pUnmanagedStringArray, out unmangedStringArrayCount);
            if (retVal < 0)
            {
                throw new InteropException("Failed to get required aliases  from api!");
            }
            return PeldenorInterop.ToManagedArray(pUnmanagedStringArray, unmangedStringArrayCount);
        }

        /// <summary>
        /// Asks the native side whether the pack's CMBs are compatible and which extruders they
        /// need, then maps each native structure to an ExtruderInfo. A negative return throws, and
        /// so does an incompatible pack. Otherwise the return value is the extruder count: for
        /// example, a return of 2 produces two entries in the order native code listed them.
        /// </summary>
        internal static List<ExtruderInfo> requiredExtruders(IntPtr application, string[] packCmbList, int numCmbsInPack)
        {
            bool packCompatibility = false;
            IntPtr pUnmanagedExtruderArray;
            List <ExtruderInfo> retList = new List<ExtruderInfo>();

            // The return value is both the status and the number of structures in the block
            // returned through pUnmanagedExtruderArray.
            var retVal = PeldenorInterop.getCompatibilityAndExtruders(application, packCmbList, numCmbsInPack, out packCompatibility, out pUnmanagedExtruderArray);
            if (retVal < 0)
            {
                throw new InteropException("Failed to get extruder list for pack!");
            }
            // Incompatibility is reported through the out flag rather than through the return
            // code, so it needs its own check.
            if (packCompatibility == false)
            {
                throw new InteropException("Cmbs in the pack are not compatible!");
            }

            CmbExtruderWithSliceHt[] managedCmbExtruder;
            // Copies retVal structures and frees the native block before the managed list is
            // built.
            PeldenorInterop.MarshallExtruderInfo(pUnmanagedExtruderArray, retVal, out managedCmbExtruder);
            for (int index = 0; index < retVal; index++)
            {
                // The material name and the nozzle name are turned into strings with ToString; the
                // material id, slice height and temperature offset are copied as they are.
                ExtruderInfo ei = new ExtruderInfo()
                {
                    sliceHeight = managedCmbExtruder[index].sliceHeight,
                    material = new MaterialDefinition()
                    {
                        id = managedCmbExtruder[index].matId,
                        materialType = managedCmbExtruder[index].materialName.ToString()
                    },
                    tip = managedCmbExtruder[index].nozzleName.ToString(),
                    temperatureOffset = managedCmbExtruder[index].temperatureOffset
                };
                retList.Add(ei);
            }

            // An empty list is returned when the native count is 0 and the pack is compatible.
            return retList;
        }
        #endregion
    }
}
