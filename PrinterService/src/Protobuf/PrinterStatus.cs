/*
 * Reports a printer's state as a protobuf-net message: state strings, an optional embedded
 * PrintJob, material and warning lists, and a system time. Reading fills the get-only lists in
 * place and leaves current_print_job null when tag 2 is absent, so consumers must check it before
 * use.
 */
namespace PrinterService.Protobuf
{

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PrinterStatus")]
  public class PrinterStatus : global::ProtoBuf.IExtensible
  {
    private string _state = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"state", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string state
    {
      get { return _state; }
      set { _state = value; }
    }
    private PrinterService.Protobuf.PrintJob _current_print_job = null;
    /// <summary>
    /// The nested job is written as a length-delimited sub-message under tag 2. A null job is
    /// skipped, and reading a status with no tag 2 keeps the null initializer.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"current_print_job", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public PrinterService.Protobuf.PrintJob current_print_job
    {
      get { return _current_print_job; }
      set { _current_print_job = value; }
    }
    private string _detailed_status = "";
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"detailed_status", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string detailed_status
    {
      get { return _detailed_status; }
      set { _detailed_status = value; }
    }
    private readonly global::System.Collections.Generic.List<PrinterService.Protobuf.PrintMaterial> _print_materials = new global::System.Collections.Generic.List<PrinterService.Protobuf.PrintMaterial>();
    [global::ProtoBuf.ProtoMember(4, Name = @"print_materials", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PrinterService.Protobuf.PrintMaterial> print_materials
    {
      get { return _print_materials; }
    }

    private readonly global::System.Collections.Generic.List<string> _printer_warnings = new global::System.Collections.Generic.List<string>();
    /// <summary>
    /// printer_warnings (tag 5) and detailed_printer_warnings (tag 8) are separate lists; nothing
    /// here fills one from the other or keeps them consistent.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, Name = @"printer_warnings", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> printer_warnings
    {
      get { return _printer_warnings; }
    }

    /// <summary>
    /// state, generic_state and detailed_status are free strings with no fixed set of values and no
    /// cross-check between them here; each one is omitted when empty.
    /// </summary>
    private string _generic_state = "";
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"generic_state", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string generic_state
    {
      get { return _generic_state; }
      set { _generic_state = value; }
    }
    private ulong _system_time = default(ulong);
    /// <summary>
    /// system_time uses the same fixed 8-byte encoding as the PrintJob time fields, so a value of 0
    /// cannot be told apart from a missing one.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"system_time", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong system_time
    {
      get { return _system_time; }
      set { _system_time = value; }
    }
    private readonly global::System.Collections.Generic.List<PrinterService.Protobuf.DetailedWarning> _detailed_printer_warnings = new global::System.Collections.Generic.List<PrinterService.Protobuf.DetailedWarning>();
    [global::ProtoBuf.ProtoMember(8, Name = @"detailed_printer_warnings", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PrinterService.Protobuf.DetailedWarning> detailed_printer_warnings
    {
      get { return _detailed_printer_warnings; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Unknown tags read from a newer sender are held here and emitted again when this status is
    /// written.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
}
