#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace PrinterService.Protobuf
{
  /// <summary>
  /// This enum holds a single member, DUMMY_EVT at 1, so it has no named value for 0, which is the
  /// default of any EventType field.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"EventType")]
  public enum EventType
  {
    [global::ProtoBuf.ProtoEnum(Name=@"DUMMY_EVT", Value=1)]
    DUMMY_EVT = 1,
  }

  /// <summary>
  /// The values line up with MaterialDimensionType in Protocol.cs, where VOLUME is 0 and WEIGHT is
  /// 1, so a cast between the two keeps its meaning only while both enums change together.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"MaterialDimension")]
  public enum MaterialDimension
  {
    /// <summary>
    /// The binary encoding carries only the number, so the Name string matters for schema naming
    /// and not for the bytes on the wire.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"VOLUME", Value=0)]
    VOLUME = 0,
    [global::ProtoBuf.ProtoEnum(Name=@"WEIGHT", Value=1)]
    WEIGHT = 1,
  }

  /// <summary>
  /// Message kinds come in request/response pairs where the response is always its request plus
  /// one, for example GET_PRINTERS_REQ 1 and GET_PRINTERS_RESP 2, or CHECK_IF_LOCALLY_CONNECTED_REQ
  /// 84 and CHECK_IF_LOCALLY_CONNECTED_RESP 85. The highest value is 85, so a new pair would take
  /// 86 and 87. Reusing or renumbering an existing value changes how numbers already exchanged with
  /// peers are read.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"MessageType")]
  public enum MessageType
  {
    /// <summary>
    /// UNKNOWN takes 0, the default of an enum field, so a MessageType left unset reads as UNKNOWN.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"UNKNOWN", Value=0)]
    UNKNOWN = 0,
    /// <summary>
    /// The _REQ and _RESP names share a stem, so a response kind can be found from its request by
    /// name or by adding one. For example, (MessageType)((int)MessageType.JOB_LOG_REQ + 1) is
    /// JOB_LOG_RESP, 23.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"GET_PRINTERS_REQ", Value=1)]
    GET_PRINTERS_REQ = 1,
    [global::ProtoBuf.ProtoEnum(Name=@"GET_PRINTERS_RESP", Value=2)]
    GET_PRINTERS_RESP = 2,
    [global::ProtoBuf.ProtoEnum(Name=@"CONNECT_TO_PRINTER_REQ", Value=3)]
    CONNECT_TO_PRINTER_REQ = 3,
    [global::ProtoBuf.ProtoEnum(Name=@"CONNECT_TO_PRINTER_RESP", Value=4)]
    CONNECT_TO_PRINTER_RESP = 4,
    [global::ProtoBuf.ProtoEnum(Name=@"PRINTER_STATUS_REQ", Value=5)]
    PRINTER_STATUS_REQ = 5,
    [global::ProtoBuf.ProtoEnum(Name=@"PRINTER_STATUS_RESP", Value=6)]
    PRINTER_STATUS_RESP = 6,
    [global::ProtoBuf.ProtoEnum(Name=@"SUBMIT_PRINT_JOB_REQ", Value=7)]
    SUBMIT_PRINT_JOB_REQ = 7,
    [global::ProtoBuf.ProtoEnum(Name=@"SUBMIT_PRINT_JOB_RESP", Value=8)]
    SUBMIT_PRINT_JOB_RESP = 8,
    [global::ProtoBuf.ProtoEnum(Name=@"ADD_PRINTER_REQ", Value=9)]
    ADD_PRINTER_REQ = 9,
    [global::ProtoBuf.ProtoEnum(Name=@"ADD_PRINTER_RESP", Value=10)]
    ADD_PRINTER_RESP = 10,
    [global::ProtoBuf.ProtoEnum(Name=@"AUTHENTICATE_PRINTER_REQ", Value=11)]
    AUTHENTICATE_PRINTER_REQ = 11,
    [global::ProtoBuf.ProtoEnum(Name=@"AUTHENTICATE_PRINTER_RESP", Value=12)]
    AUTHENTICATE_PRINTER_RESP = 12,
    [global::ProtoBuf.ProtoEnum(Name=@"CANCEL_REQ", Value=13)]
    CANCEL_REQ = 13,
    [global::ProtoBuf.ProtoEnum(Name=@"CANCEL_RESP", Value=14)]
    CANCEL_RESP = 14,
    [global::ProtoBuf.ProtoEnum(Name=@"HEALTHCHECK_REQ", Value=15)]
    HEALTHCHECK_REQ = 15,
    [global::ProtoBuf.ProtoEnum(Name=@"HEALTHCHECK_RESP", Value=16)]
    HEALTHCHECK_RESP = 16,
    [global::ProtoBuf.ProtoEnum(Name=@"METRICS_REQ", Value=17)]
    METRICS_REQ = 17,
    [global::ProtoBuf.ProtoEnum(Name=@"METRICS_RESP", Value=18)]
    METRICS_RESP = 18,
    [global::ProtoBuf.ProtoEnum(Name=@"THREADS_REQ", Value=19)]
    THREADS_REQ = 19,
    [global::ProtoBuf.ProtoEnum(Name=@"THREADS_RESP", Value=20)]
    THREADS_RESP = 20,
    /// <summary>
    /// ERROR stands alone without a pair, and it shifts parity. Before it, requests sit on odd
    /// numbers (1, 3 … 19); after it, they sit on even numbers (22, 24 … 84). Odd or even therefore
    /// cannot tell a request from a response.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"ERROR", Value=21)]
    ERROR = 21,
    [global::ProtoBuf.ProtoEnum(Name=@"JOB_LOG_REQ", Value=22)]
    JOB_LOG_REQ = 22,
    [global::ProtoBuf.ProtoEnum(Name=@"JOB_LOG_RESP", Value=23)]
    JOB_LOG_RESP = 23,
    [global::ProtoBuf.ProtoEnum(Name=@"REORDER_PRINTER_QUEUE_REQ", Value=24)]
    REORDER_PRINTER_QUEUE_REQ = 24,
    [global::ProtoBuf.ProtoEnum(Name=@"REORDER_PRINTER_QUEUE_RESP", Value=25)]
    REORDER_PRINTER_QUEUE_RESP = 25,
    [global::ProtoBuf.ProtoEnum(Name=@"DELETE_QUEUED_JOB_REQ", Value=26)]
    DELETE_QUEUED_JOB_REQ = 26,
    [global::ProtoBuf.ProtoEnum(Name=@"DELETE_QUEUED_JOB_RESP", Value=27)]
    DELETE_QUEUED_JOB_RESP = 27,
    [global::ProtoBuf.ProtoEnum(Name=@"CAMERA_IMAGE_REQ", Value=28)]
    CAMERA_IMAGE_REQ = 28,
    [global::ProtoBuf.ProtoEnum(Name=@"CAMERA_IMAGE_RESP", Value=29)]
    CAMERA_IMAGE_RESP = 29,
    [global::ProtoBuf.ProtoEnum(Name=@"PROTOCOL_VERSION_REQ", Value=30)]
    PROTOCOL_VERSION_REQ = 30,
    [global::ProtoBuf.ProtoEnum(Name=@"PROTOCOL_VERSION_RESP", Value=31)]
    PROTOCOL_VERSION_RESP = 31,
    [global::ProtoBuf.ProtoEnum(Name=@"SEND_FIRMWARE_FILE_REQ", Value=32)]
    SEND_FIRMWARE_FILE_REQ = 32,
    [global::ProtoBuf.ProtoEnum(Name=@"SEND_FIRMWARE_FILE_RESP", Value=33)]
    SEND_FIRMWARE_FILE_RESP = 33,
    [global::ProtoBuf.ProtoEnum(Name=@"GET_CONFIG_REQ", Value=34)]
    GET_CONFIG_REQ = 34,
    [global::ProtoBuf.ProtoEnum(Name=@"GET_CONFIG_RESP", Value=35)]
    GET_CONFIG_RESP = 35,
    [global::ProtoBuf.ProtoEnum(Name=@"DUMP_STATS_REQ", Value=36)]
    DUMP_STATS_REQ = 36,
    [global::ProtoBuf.ProtoEnum(Name=@"DUMP_STATS_RESP", Value=37)]
    DUMP_STATS_RESP = 37,
    [global::ProtoBuf.ProtoEnum(Name=@"PRINTER_HISTORY_REQ", Value=38)]
    PRINTER_HISTORY_REQ = 38,
    [global::ProtoBuf.ProtoEnum(Name=@"PRINTER_HISTORY_RESP", Value=39)]
    PRINTER_HISTORY_RESP = 39,
    [global::ProtoBuf.ProtoEnum(Name=@"JOB_IMAGE_REQ", Value=40)]
    JOB_IMAGE_REQ = 40,
    [global::ProtoBuf.ProtoEnum(Name=@"JOB_IMAGE_RESP", Value=41)]
    JOB_IMAGE_RESP = 41,
    [global::ProtoBuf.ProtoEnum(Name=@"PAUSE_JOB_REQ", Value=42)]
    PAUSE_JOB_REQ = 42,
    [global::ProtoBuf.ProtoEnum(Name=@"PAUSE_JOB_RESP", Value=43)]
    PAUSE_JOB_RESP = 43,
    [global::ProtoBuf.ProtoEnum(Name=@"RESUME_JOB_REQ", Value=44)]
    RESUME_JOB_REQ = 44,
    [global::ProtoBuf.ProtoEnum(Name=@"RESUME_JOB_RESP", Value=45)]
    RESUME_JOB_RESP = 45,
    [global::ProtoBuf.ProtoEnum(Name=@"RESTART_JOB_REQ", Value=46)]
    RESTART_JOB_REQ = 46,
    [global::ProtoBuf.ProtoEnum(Name=@"RESTART_JOB_RESP", Value=47)]
    RESTART_JOB_RESP = 47,
    [global::ProtoBuf.ProtoEnum(Name=@"SUPPORT_FILES_REQ", Value=48)]
    SUPPORT_FILES_REQ = 48,
    [global::ProtoBuf.ProtoEnum(Name=@"SUPPORT_FILES_RESP", Value=49)]
    SUPPORT_FILES_RESP = 49,
    [global::ProtoBuf.ProtoEnum(Name=@"CLEAR_QUEUE_REQ", Value=50)]
    CLEAR_QUEUE_REQ = 50,
    [global::ProtoBuf.ProtoEnum(Name=@"CLEAR_QUEUE_RESP", Value=51)]
    CLEAR_QUEUE_RESP = 51,
    [global::ProtoBuf.ProtoEnum(Name=@"JOB_HISTORY_FILE_REQ", Value=52)]
    JOB_HISTORY_FILE_REQ = 52,
    [global::ProtoBuf.ProtoEnum(Name=@"JOB_HISTORY_FILE_RESP", Value=53)]
    JOB_HISTORY_FILE_RESP = 53,
    [global::ProtoBuf.ProtoEnum(Name=@"GET_STATUS_FILE_REQ", Value=54)]
    GET_STATUS_FILE_REQ = 54,
    [global::ProtoBuf.ProtoEnum(Name=@"GET_STATUS_FILE_RESP", Value=55)]
    GET_STATUS_FILE_RESP = 55,
    [global::ProtoBuf.ProtoEnum(Name=@"GET_SANITIZED_LOGS_REQ", Value=56)]
    GET_SANITIZED_LOGS_REQ = 56,
    [global::ProtoBuf.ProtoEnum(Name=@"GET_SANITIZED_LOGS_RESP", Value=57)]
    GET_SANITIZED_LOGS_RESP = 57,
    [global::ProtoBuf.ProtoEnum(Name=@"RESCHEDULE_JOB_START_REQ", Value=58)]
    RESCHEDULE_JOB_START_REQ = 58,
    [global::ProtoBuf.ProtoEnum(Name=@"RESCHEDULE_JOB_START_RESP", Value=59)]
    RESCHEDULE_JOB_START_RESP = 59,
    [global::ProtoBuf.ProtoEnum(Name=@"GET_VERSION_REQ", Value=60)]
    GET_VERSION_REQ = 60,
    [global::ProtoBuf.ProtoEnum(Name=@"GET_VERSION_RESP", Value=61)]
    GET_VERSION_RESP = 61,
    [global::ProtoBuf.ProtoEnum(Name=@"DELETE_JOB_HISTORY_REQ", Value=62)]
    DELETE_JOB_HISTORY_REQ = 62,
    [global::ProtoBuf.ProtoEnum(Name=@"DELETE_JOB_HISTORY_RESP", Value=63)]
    DELETE_JOB_HISTORY_RESP = 63,
    [global::ProtoBuf.ProtoEnum(Name=@"PAUSE_PRINTER_REQ", Value=64)]
    PAUSE_PRINTER_REQ = 64,
    [global::ProtoBuf.ProtoEnum(Name=@"PAUSE_PRINTER_RESP", Value=65)]
    PAUSE_PRINTER_RESP = 65,
    [global::ProtoBuf.ProtoEnum(Name=@"STAND_BY_MODE_REQ", Value=66)]
    STAND_BY_MODE_REQ = 66,
    [global::ProtoBuf.ProtoEnum(Name=@"STAND_BY_MODE_RESP", Value=67)]
    STAND_BY_MODE_RESP = 67,
    [global::ProtoBuf.ProtoEnum(Name=@"SEND_LICENSE_FILE_REQ", Value=68)]
    SEND_LICENSE_FILE_REQ = 68,
    [global::ProtoBuf.ProtoEnum(Name=@"SEND_LICENSE_FILE_RESP", Value=69)]
    SEND_LICENSE_FILE_RESP = 69,
    [global::ProtoBuf.ProtoEnum(Name=@"SEND_SETUP_CODE_REQ", Value=70)]
    SEND_SETUP_CODE_REQ = 70,
    [global::ProtoBuf.ProtoEnum(Name=@"SEND_SETUP_CODE_RESP", Value=71)]
    SEND_SETUP_CODE_RESP = 71,
    [global::ProtoBuf.ProtoEnum(Name=@"REMOVE_OFFLINE_PRINTER_REQ", Value=72)]
    REMOVE_OFFLINE_PRINTER_REQ = 72,
    [global::ProtoBuf.ProtoEnum(Name=@"REMOVE_OFFLINE_PRINTER_RESP", Value=73)]
    REMOVE_OFFLINE_PRINTER_RESP = 73,
    [global::ProtoBuf.ProtoEnum(Name=@"UPLOAD_FILE_REQ", Value=74)]
    UPLOAD_FILE_REQ = 74,
    [global::ProtoBuf.ProtoEnum(Name=@"UPLOAD_FILE_RESP", Value=75)]
    UPLOAD_FILE_RESP = 75,
    [global::ProtoBuf.ProtoEnum(Name=@"SEND_LICENSE_STATUS_REQ", Value=76)]
    SEND_LICENSE_STATUS_REQ = 76,
    [global::ProtoBuf.ProtoEnum(Name=@"SEND_LICENSE_STATUS_RESP", Value=77)]
    SEND_LICENSE_STATUS_RESP = 77,
    [global::ProtoBuf.ProtoEnum(Name=@"SEND_VENDOR_AUTH_REQ", Value=78)]
    SEND_VENDOR_AUTH_REQ = 78,
    [global::ProtoBuf.ProtoEnum(Name=@"SEND_VENDOR_AUTH_RESP", Value=79)]
    SEND_VENDOR_AUTH_RESP = 79,
    [global::ProtoBuf.ProtoEnum(Name=@"SEND_NEUTRAL_PRINTER_FIRMWARE_FILE_REQ", Value=80)]
    SEND_NEUTRAL_PRINTER_FIRMWARE_FILE_REQ = 80,
    [global::ProtoBuf.ProtoEnum(Name=@"SEND_NEUTRAL_PRINTER_FIRMWARE_FILE_RESP", Value=81)]
    SEND_NEUTRAL_PRINTER_FIRMWARE_FILE_RESP = 81,
    /// <summary>
    /// MULTI_CAMERA_IMAGE has its own pair at 82 and 83, while CAMERA_IMAGE_REQ and
    /// CAMERA_IMAGE_RESP remain at 28 and 29, so both message kinds stay valid side by side.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"MULTI_CAMERA_IMAGE_REQ", Value=82)]
    MULTI_CAMERA_IMAGE_REQ = 82,
    [global::ProtoBuf.ProtoEnum(Name=@"MULTI_CAMERA_IMAGE_RESP", Value=83)]
    MULTI_CAMERA_IMAGE_RESP = 83,
    [global::ProtoBuf.ProtoEnum(Name=@"CHECK_IF_LOCALLY_CONNECTED_REQ", Value=84)]
    CHECK_IF_LOCALLY_CONNECTED_REQ = 84,
    [global::ProtoBuf.ProtoEnum(Name=@"CHECK_IF_LOCALLY_CONNECTED_RESP", Value=85)]
    CHECK_IF_LOCALLY_CONNECTED_RESP = 85,
  }

  /// <summary>
  /// REMOVE sits at 0, so an operation field left at its default means removal rather than either
  /// move.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PrinterQueueOperation")]
  public enum PrinterQueueOperation
  {
    [global::ProtoBuf.ProtoEnum(Name=@"REMOVE", Value=0)]
    REMOVE = 0,
    [global::ProtoBuf.ProtoEnum(Name=@"MOVE_UP", Value=1)]
    MOVE_UP = 1,
    [global::ProtoBuf.ProtoEnum(Name=@"MOVE_DOWN", Value=2)]
    MOVE_DOWN = 2,
  }

  /// <summary>
  /// Numbering starts at 1, so 0, the field default, has no named mode.
  /// IPrinterRemote.SetStandByMode takes this type directly.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"StandByMode")]
  public enum StandByMode
  {
    /// <summary>
    /// EnergySaver is 1 and QuickStart is 2. Casting 0 or 3 to StandByMode still yields a value,
    /// but it matches neither member, and Enum.IsDefined reports it as undefined.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"EnergySaver", Value=1)]
    EnergySaver = 1,
    [global::ProtoBuf.ProtoEnum(Name=@"QuickStart", Value=2)]
    QuickStart = 2,
  }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
