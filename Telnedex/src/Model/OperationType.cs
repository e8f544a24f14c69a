using ProtoBuf;

namespace Telnedex.Model
{
    [ProtoContract]
    public enum OperationType
    {
        /// <summary>
        /// Zero has no member, so a default value is not a valid operation.
        /// </summary>
        OperationSlice = 1,
        OperationSupport = 2,
        OperationToolpath = 3,
        OperationCmb = 4,
        OperationInfillToolpaths = 5,

        // Names the build service uses, in the same order.
        generateSlices = OperationSlice,
        slices = OperationSupport,
        stlExport = OperationToolpath,
        cmb = OperationCmb,
        prm = OperationInfillToolpaths
    } /* enum OperationType */

} /* namespace Telnedex.Model */
