/*
 * Models one print job as a protobuf-net message with 22 numbered fields: identity strings, timing
 * values, progress counters, and repeated lists of materials, statuses, options, capabilities,
 * properties and warnings. Scalars have setters and are left off the wire when they equal their
 * declared default. Lists are get-only and filled in place when a message is read. Unknown tags go
 * to the extension object, so a read-modify-write keeps them. PrinterStatus embeds one of these as
 * its current job.
 */
namespace PrinterService.Protobuf
{

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PrintJob")]
  public class PrintJob : global::ProtoBuf.IExtensible
  {
    private string _job_id = "";
    /// <summary>
    /// Tag numbers, not property names, identify each field on the wire: renaming job_id does not
    /// affect peers, but changing 1 would.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"job_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string job_id
    {
      get { return _job_id; }
      set { _job_id = value; }
    }
    private string _filename = "";
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"filename", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string filename
    {
      get { return _filename; }
      set { _filename = value; }
    }
    private string _owner = "";
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"owner", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string owner
    {
      get { return _owner; }
      set { _owner = value; }
    }
    private ulong _submit_time = default(ulong);
    /// <summary>
    /// FixedSize stores submit_time as a fixed 8-byte value. A value of 1 costs 8 bytes instead of
    /// 1 as a varint, while a value at or above 2^56 costs 8 instead of 9 or 10. A value of 0
    /// equals the default and is not written.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"submit_time", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong submit_time
    {
      get { return _submit_time; }
      set { _submit_time = value; }
    }
    private ulong _start_time = default(ulong);
    /// <summary>
    /// start_time and end_time use the same fixed 64-bit encoding as submit_time; nothing here
    /// orders them or checks that end_time follows start_time.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"start_time", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong start_time
    {
      get { return _start_time; }
      set { _start_time = value; }
    }
    private ulong _end_time = default(ulong);
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"end_time", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong end_time
    {
      get { return _end_time; }
      set { _end_time = value; }
    }
    private double _progress = default(double);
    /// <summary>
    /// A double is always written as 64 bits, so FixedSize changes nothing here; no range is
    /// enforced, and 0.0 is omitted as the default.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"progress", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(double))]
    public double progress
    {
      get { return _progress; }
      set { _progress = value; }
    }
    private ulong _estimated_build_time = default(ulong);
    /// <summary>
    /// estimated_build_time and elapsed_build_time are independent fields; no relation between them
    /// is kept in this class.
    /// </summary>
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"estimated_build_time", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong estimated_build_time
    {
      get { return _estimated_build_time; }
      set { _estimated_build_time = value; }
    }
    private ulong _elapsed_build_time = default(ulong);
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"elapsed_build_time", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong elapsed_build_time
    {
      get { return _elapsed_build_time; }
      set { _elapsed_build_time = value; }
    }
    private string _generated_unique_id = "";
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"generated_unique_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string generated_unique_id
    {
      get { return _generated_unique_id; }
      set { _generated_unique_id = value; }
    }
    /// <summary>
    /// Like every list in this class, this field is readonly and has no setter. protobuf-net
    /// appends each tag-11 element it reads to this same list, so callers add or clear entries
    /// rather than replace the list.
    /// </summary>
    private readonly global::System.Collections.Generic.List<PrinterService.Protobuf.JobMaterial> _job_material_info = new global::System.Collections.Generic.List<PrinterService.Protobuf.JobMaterial>();
    [global::ProtoBuf.ProtoMember(11, Name = @"job_material_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PrinterService.Protobuf.JobMaterial> job_material_info
    {
      get { return _job_material_info; }
    }

    /// <summary>
    /// job_warnings holds plain strings, while job_detailed_warnings (tag 21) holds DetailedWarning
    /// messages with arguments; the two lists are filled independently and nothing keeps them in
    /// step.
    /// </summary>
    private readonly global::System.Collections.Generic.List<string> _job_warnings = new global::System.Collections.Generic.List<string>();
    [global::ProtoBuf.ProtoMember(12, Name = @"job_warnings", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> job_warnings
    {
      get { return _job_warnings; }
    }

    private ulong _last_slice_num = default(ulong);
    /// <summary>
    /// last_slice_num and total_num_slices are separate fixed 64-bit counters; nothing here checks
    /// one against the other or updates progress from them.
    /// </summary>
    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name = @"last_slice_num", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong last_slice_num
    {
      get { return _last_slice_num; }
      set { _last_slice_num = value; }
    }
    private ulong _total_num_slices = default(ulong);
    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name = @"total_num_slices", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong total_num_slices
    {
      get { return _total_num_slices; }
      set { _total_num_slices = value; }
    }
    private bool _is_archived = default(bool);
    /// <summary>
    /// false is the default, so a job that is not archived sends no tag 15.
    /// </summary>
    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name = @"is_archived", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool is_archived
    {
      get { return _is_archived; }
      set { _is_archived = value; }
    }
    /// <summary>
    /// Merging a second encoded job into an existing instance appends its job_statuses after the
    /// current ones instead of replacing them, because the list is never reassigned.
    /// </summary>
    private readonly global::System.Collections.Generic.List<PrinterService.Protobuf.JobStatus> _job_statuses = new global::System.Collections.Generic.List<PrinterService.Protobuf.JobStatus>();
    [global::ProtoBuf.ProtoMember(16, Name = @"job_statuses", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PrinterService.Protobuf.JobStatus> job_statuses
    {
      get { return _job_statuses; }
    }

    private readonly global::System.Collections.Generic.List<PrinterService.Protobuf.PrinterSpecificOptions> _printer_specific_options = new global::System.Collections.Generic.List<PrinterService.Protobuf.PrinterSpecificOptions>();
    [global::ProtoBuf.ProtoMember(17, Name = @"printer_specific_options", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PrinterService.Protobuf.PrinterSpecificOptions> printer_specific_options
    {
      get { return _printer_specific_options; }
    }

    /// <summary>
    /// Each Capability entry keeps its own extension object, so unknown tags inside a capability
    /// are preserved per entry.
    /// </summary>
    private readonly global::System.Collections.Generic.List<PrinterService.Protobuf.Capability> _job_capabilities = new global::System.Collections.Generic.List<PrinterService.Protobuf.Capability>();
    [global::ProtoBuf.ProtoMember(18, Name = @"job_capabilities", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PrinterService.Protobuf.Capability> job_capabilities
    {
      get { return _job_capabilities; }
    }

    private string _print_result = "";
    /// <summary>
    /// print_result is "" until it is set; an empty result is not written, so readers cannot tell
    /// an unset result from an explicitly empty one.
    /// </summary>
    [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name = @"print_result", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string print_result
    {
      get { return _print_result; }
      set { _print_result = value; }
    }
    private readonly global::System.Collections.Generic.List<PrinterService.Protobuf.Property> _custom_displayable_properties = new global::System.Collections.Generic.List<PrinterService.Protobuf.Property>();
    [global::ProtoBuf.ProtoMember(20, Name = @"custom_displayable_properties", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PrinterService.Protobuf.Property> custom_displayable_properties
    {
      get { return _custom_displayable_properties; }
    }

    private readonly global::System.Collections.Generic.List<PrinterService.Protobuf.DetailedWarning> _job_detailed_warnings = new global::System.Collections.Generic.List<PrinterService.Protobuf.DetailedWarning>();
    [global::ProtoBuf.ProtoMember(21, Name = @"job_detailed_warnings", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PrinterService.Protobuf.DetailedWarning> job_detailed_warnings
    {
      get { return _job_detailed_warnings; }
    }

    private readonly global::System.Collections.Generic.List<PrinterService.Protobuf.JobMaterialEstimate> _job_material_estimate_info = new global::System.Collections.Generic.List<PrinterService.Protobuf.JobMaterialEstimate>();
    [global::ProtoBuf.ProtoMember(22, Name = @"job_material_estimate_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PrinterService.Protobuf.JobMaterialEstimate> job_material_estimate_info
    {
      get { return _job_material_estimate_info; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Unknown tags, such as a tag 23 from a newer sender, are stored in extensionObject, which is
    /// created lazily when createIfMissing is true, and they are written back on serialization.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}
