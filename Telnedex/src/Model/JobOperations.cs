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

        // The engine's stage names the build service reports progress under, same codes; stages
        // of other engines count as UNKNOWN.
        None                 = UNKNOWN,
        JobOperations_NotSet = UNKNOWN,
        S_Jo_Init            = UNKNOWN,
        S_Jo_LoadPartFile    = MergeSTLs,
        S_Jo_GenerateSlices  = Slice,
        S_Jo_GenerateSupports = GenerateSupports,
        S_Jo_GenerateSurfaces = FindInteriorArea,
        S_Jo_GenerateRoad    = GenerateToolpaths,
        S_Jo_PackPlacement   = MergeCMB,
        S_Jo_OrientParts     = SearchOrient,
        JobOperations_read_web = UNKNOWN,
        JobOperations_convert = UNKNOWN,
        JobOperations_map_seed = UNKNOWN,
        JobOperations_solve  = UNKNOWN,
        JobOperations_track  = UNKNOWN,
        JobOperations_solve_geom = UNKNOWN,
        JobOperations_spherical = UNKNOWN,
    } /* enum JobOperations */

} /* namespace Telnedex.Model */
