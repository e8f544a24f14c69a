using ProtoBuf;

namespace Telnedex.Model {

    /// <summary>
    /// Defines job operations
    /// </summary>
    [ProtoContract]
    public enum JobOperations {
        /// <summary>
        /// Zero means no operation was set. The other values are fixed wire codes, so gaps must not
        /// be reused.
        /// </summary>
        UNKNOWN              = 0,
        MergeSTLs            = 1,
        Slice                = 2,
        GenerateSupports     = 3,
        DetectSupportBottom  = 4,
        FindInteriorArea     = 5,
        GenerateToolpaths    = 6,
        SaveCMBFile          = 7,
        /// <summary>
        /// SendCMB comes after SaveCMBFile, so a job file must exist before it is sent.
        /// </summary>
        SendCMB              = 8,
        MergeCMB             = 9,
        SearchOrient         = 10,
        RotateCMB            = 11,
        SaveSGMFile          = 12,
    } /* enum JobOperations */

} /* namespace Telnedex.Model */
