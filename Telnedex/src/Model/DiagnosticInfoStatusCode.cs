/*
 * Status codes for diagnostics, each given an explicit value, so reordering members changes no
 * number. SUCCESS is 0, ERROR_GENERIC is 1, and the remaining codes sit in blocks starting at
 * 1000, 4000 and 5000. A code's block is its value divided by 1000, e.g. 4013 / 1000 = 4, the
 * Stabilizer range in the summary. The closing alias names take the values of existing members, so
 * they compare equal to them and add no new numbers.
 */
using ProtoBuf;

namespace Telnedex.Model {
    /// <summary>
    /// Ranges:
    ///    1 to 1,000   General errors
    ///    1,000 to 2,000   STLMeshFile (CvCommon) related errors
    ///    2,000 to 3,000   ToolpathGenerator (CvCommon) related errors
    ///    3,000 to 4,000   Emitter (CvCommon) related errors
    ///    4,000 to 5,000   Stabilizer (CvCommon) related errors
    ///    5,000 to 6,000   Anchor (CvCommon) related errors
    ///    6,000 to 7,000   Tower (CvCommon) related errors
    ///    7,000 to 8,000   Estimator (CvCommon) related errors
    ///    8,000 to 9,000  Merge CMB (CvCommon) related errors
    ///    90,000 to 91,000  Standard calls errors
    /// </summary>
    [ProtoContract]
    public enum DiagnosticInfoStatusCode {
        /// <summary>
        /// Being 0, SUCCESS is also default(DiagnosticInfoStatusCode), so a field that is never
        /// assigned reads as success rather than as an error.
        /// </summary>
        SUCCESS = 0,
        /// <summary>
        /// The only member between 1 and 999; every other nonzero code falls in a thousand-based
        /// block below.
        /// </summary>
        ERROR_GENERIC = 1,
    
        // GCMesh, STL mesh file (MeshCommon) errors (1,000)
        GCMESH_EMPTY_FILE_NAME                  = 1000,
        /// <summary>
        /// The 1000 block runs without gaps from 1000 to 1107, so a new code here takes 1108;
        /// reusing a number compiles anyway and silently makes the new name an alias of the old
        /// one.
        /// </summary>
        GCMESH_FILE_DOES_NOT_EXIST              = 1001,
        GCMESH_ERROR_READING_FILE               = 1002,
        GCMESH_MODEL_ALREADY_LOADED             = 1003,
        GCMESH_MISSING_DATA                     = 1004,
        CAPS_NO_SLICES                          = 1005,
        LEVEL_NOT_FOUND_ERROR                   = 1006,
        GROUP_ERROR                             = 1007,
        SEGMENT_END_POINTS                      = 1008,
        ISLAND_LIST_NAME_NOT_FOUND              = 1009,
        CMB_LEVEL_MISMATCH                      = 1010,
        CMB_FILE_EMPTY                          = 1011,
        MATERIAL_COLOR_INVALID                  = 1012,
        LEVEL_NOT_FOUND                         = 1013,
        TOOLPATH_NO_SLICES                      = 1014,
        TOOLPATH_NO_SLICES_AT_Z                 = 1015,
        GCMESH_READING_ERROR                    = 1016,
        GCMESH_READ_MEMORY_ALLOC                = 1017,
        INCOMPLETE_SGM_DATA                     = 1018,
        SGM_UNEXPECTED_FILE_FORMAT              = 1019,
        SGM_MISSING_CURVE_DATA                  = 1020,
        SGM_POINT_DATA_MISMATCH                 = 1021,
        CANNOT_OPEN_SGM_FILE                    = 1022,
        SGM_INVALID_FILE                        = 1023,
        SGM_FILE_VERSION                        = 1024,
        SGM_NO_SOURCE_LAYER                     = 1025,
        SGM_UNEXPECTED_END_OF_FILE              = 1026,
        SGM_FILE_CANNOT_WRITE                   = 1027,
        SGM_FILE_CANNOT_WRITE_GENERIC           = 1028,
        SGM_COMPRESSED_FILE_CANNOT_WRITE        = 1029,
        TOOLPATH_FILE_CANNOT_WRITE              = 1030,
        SGM_NO_SLICES                           = 1031,
        STL_UNZIP                          = 1032,
        STL_NO_GEOMETRY                         = 1033,
        AMF_CANNOT_REOPEN                       = 1034,
        STL_CANNOT_REOPEN                         = 1035,
        STL_CANNOT_OPEN                         = 1036,
        STL_WRITE_FAILED                           = 1037,
        STL_WRITE_PERMISSIONS                      = 1038,
        STL_WRITE_DISK                          = 1039,
        MODEL_TRANSFORMATION                    = 1040,
        STL_NOT_LOADED                            = 1041,
        SUPPORT_ISLAND_INCORRECT_NESTING        = 1042,
        INVALID_BEEAD_MODE_VALUES               = 1043,
        BEEAD_MODE_DUP_VALUES                   = 1044,
        DEF_FILE_CLOSEDEXITEDGE_ERROR           = 1045,
        DEF_FILE_BASEXXXXMATL_ERROR             = 1046,
        CMB_CANNOT_OVERWRITE_FILE               = 1047,
        CMB_CANNOT_CREATE_WRITER                = 1048,
        CANNOT_CREATE_ESTIMATOR_OBJECT          = 1049,
        CMB_WRITE_ABORTED                       = 1050,
        CMB_WRITE_ERROR                         = 1051,
        CANNOT_CREATE_ESTIMATOR              = 1052,
        ESTIMATOR_CANNOT_LOAD_LIB            = 1053,
        ESTIMATOR_CANNOT_CREATE_DLL          = 1054,
        ESTIMATOR_CANNOT_LOAD_DLL            = 1055,
        ESTIMATOR_NOT_DEFINED_CONF           = 1056,
        TOWER_MISSING_INPUT_FILE             = 1057,
        FAILED_GENERATE_TOWER                   = 1058,
        TOWER_EXTRUDER_NUM                      = 1059,
        REGION_TRETMENTS_FAILED                 = 1060,
        MODEL_FILE_NOT_FOUND                    = 1061,
        FAILED_LOAD_PART                        = 1062,
        TOOLPATH_NOT_CREATED                    = 1063,
        INVALID_PRINTER_TYPE                    = 1064,
        INVALID_CMB_VERSION                     = 1065,
        MERGED_FILE_CANNOT_OPEN                 = 1066,
        MERGE_DONE_ALREADY                      = 1067,
        LOAD_MODEL_FAILED                       = 1068,
        /// <summary>
        /// Cancellation is status 1069 in this enum; FatalErrorType and ErrorCode are separate
        /// enums whose cancel values are 1 and 7, so the numbers cannot be compared across them.
        /// </summary>
        OPERATION_WAS_CANCELLED                 = 1069,
        /// <summary>
        /// Oversize has one code per axis, 1070 X, 1071 Y and 1072 Z, so a check for any of them
        /// must test all three; MODEL_OVERSIZE is a separate value, 1106.
        /// </summary>
        STL_OVERSIZE_X                          = 1070,
        STL_OVERSIZE_Y                          = 1071,
        STL_OVERSIZE_Z                          = 1072,
        CHECK_NO_SLICES                         = 1073,
        CHECK_NO_SUPPORTS                       = 1074,
        CHECK_NO_BASE                           = 1075,
        CHECK_NO_TOOLPATH                       = 1076,
        PARAM_FILE_MISSING                      = 1077,
        TOWER_NO_INPUT_CMB                      = 1078,
        TOWER_NO_BASE_CMB                       = 1079,
        TOWER_UNABLE_CREATE_CMB                 = 1080,
        TOWER_UNEXPECTED_LAYER                  = 1081,
        CMB_ALREADY_EXISTS                      = 1082,
        CMB_CANNOT_WRITE                        = 1083,
        CMB_CANNOT_WRITE_UNZIPPED_FILE          = 1084,
        CMB_COULD_NOT_CREATE_WRITER             = 1085,
        CMB_INVALID_FUTURE_RECORD               = 1086,
        MERGE_CALLED_BEFORE_PREANALYZE          = 1087,
        MERGE_CMB_FAILED                        = 1088,
        MERGE_CMB_FILE_WAS_NOT_CREATED          = 1089,
        STL_NOT_FOUND                           = 1090,
        /// <summary>
        /// Codes 1091 to 1097 carry CMB reader names; 1091 is also reachable as
        /// peldenor_invalid_cmb further down.
        /// </summary>
        CMB_INFO_FAILED                         = 1091,
        CMB_CANNOT_CREATE_READER                = 1092,
        CMB_NO_END_RECORD                       = 1093,
        CMB_SCOPE_DONT_MATCH                    = 1094,
        CMB_CANNOT_READ_FILE                    = 1095,
        CMB_PAST_EOF                            = 1096,
        CMB_ILLEGAL_LAYER                       = 1097,
        CMB_CANNOT_CREATE_OBJECT                = 1098,
        CMB_CANNOT_CREATE_TOWER_OBJECT          = 1099,
        CMB_OUTPUT_NO_NAME                      = 1100,
        MISSING_PARAMS                          = 1101,
        TOWER_INVALID_HEIGHT                    = 1102,
        TOWER_MULTIPLE_OVEN_TEMP                = 1103,
        MERGE_CMB_INVALID_EXTENSION             = 1104,
        TOWER_SHOULD_NOT_BE_GENERATED           = 1105,
        MODEL_OVERSIZE                          = 1106,
        SEAMS_ON_TEXTURED_FACES                 = 1107,
    
        // Stabilizer (CvCommon) related errors (4,000)
        STAB_LATCH_PT_TOO_FAR             = 4000,
        /// <summary>
        /// Stabilizer block, 4000 to 4016 without gaps; a new stabilizer code takes 4017.
        /// </summary>
        STAB_EXTENDS_OUTSIDE_ENVELOPE     = 4001,
        STAB_EXTENDS_OUTSIDE_CURVE        = 4002,
        STAB_GENERIC                      = 4003,
        STAB_Z_LEVEL_NOT_FOUND            = 4004,
        STAB_IDENTICAL_PARAMS             = 4005,
        STAB_START_END_POINTS_NOT_SAME_CURVE = 4006,
        STAB_INTERSECTS_WALL_ON_LAYER     = 4007,
        STAB_ENDS_ON_LAYER                = 4008,
        STAB_ENDS_AT_PART_WALL_ON_LAYER   = 4009,
        STAB_CONSTANT_DEPTH_BACK_INTERFERES = 4010,
        STAB_FLAT_BACK_LAND_ON_PART       = 4011,
        /// <summary>
        /// The _WRN and _ERR forms are separate values, 4012 and 4013, so code reacting to either
        /// must test both; 4014 and 4015 form the same kind of pair.
        /// </summary>
        STAB_FINGERS_INTERSECT_WRN        = 4012,
        STAB_FINGERS_INTERSECT_ERR        = 4013,
        STAB_INTERSECT_STAB_WRN           = 4014,
        STAB_INTERSECT_STAB_ERR           = 4015,
        STAB_FINGERS_TOO_CLOSE            = 4016,

        // Anchor (CvCommon) related errors (5,000)
        ANCHOR_CONE_NOT_ALLOWED_IN_BASE   = 5000,
        /// <summary>
        /// Anchor block, 5000 to 5010 without gaps.
        /// </summary>
        ANCHOR_NOT_WITHIN_GEOMETRY        = 5001,
        ANCHOR_INTERFERES_WITH_PART_REGION = 5002,
        ANCHOR_ENDS_ON_PART_REGION        = 5003,
        ANCHOR_SURROUNDS_PART_REGION      = 5004,
        ANCHOR_INITIAL_PARTIAL_CONTACT    = 5005,
        ANCHOR_GENERIC                    = 5006,
        ANCHOR_NO_PRIOR_SLICES            = 5007,
        ANCHOR_NO_LEVEL_FOUND             = 5008,
        ANCHOR_NO_CIRCLE_POINTS           = 5009,
        ANCHOR_OVERLAP                    = 5010,

        // Names the build service uses, same values.
        no_error                          = SUCCESS,
        /// <summary>
        /// DISC_MERGE_ERROR and GENERAL_MERGE_CMB_ERROR both equal MERGE_CMB_FAILED, 1088, so all
        /// three names compare equal and only one can appear as a switch case label.
        /// </summary>
        DISC_MERGE_ERROR                  = MERGE_CMB_FAILED,
        GENERAL_MERGE_CMB_ERROR           = MERGE_CMB_FAILED,
        /// <summary>
        /// Each peldenor_ name copies the value of the member it names, e.g. peldenor_empty_cmb is
        /// CMB_FILE_EMPTY, 1011, so it adds no number; ToString on such a value yields just one of
        /// its names, and .NET does not fix which.
        /// </summary>
        peldenor_merge_failed             = MERGE_CMB_FILE_WAS_NOT_CREATED,
        peldenor_empty_cmb                = CMB_FILE_EMPTY,
        peldenor_invalid_cmb              = CMB_INFO_FAILED,
        peldenor_file_not_found           = STL_NOT_FOUND,
        peldenor_invalid_output_filename  = CMB_OUTPUT_NO_NAME,
        peldenor_missing_parameter        = MISSING_PARAMS,
        peldenor_invalid_tower_height     = TOWER_INVALID_HEIGHT,
        peldenor_multiple_oven_temp_offsets = TOWER_MULTIPLE_OVEN_TEMP,
        peldenor_invalid_output_cmb       = MERGE_CMB_INVALID_EXTENSION,
        peldenor_invalid_tower_type       = TOWER_SHOULD_NOT_BE_GENERATED,
        /// <summary>
        /// This maps to TOWER_UNABLE_CREATE_CMB, 1080, not FAILED_GENERATE_TOWER, 1058, so those
        /// two tower codes stay distinct under either naming.
        /// </summary>
        peldenor_tower_creation_failed    = TOWER_UNABLE_CREATE_CMB
    }

} /* namespace Telnedex.Model */
