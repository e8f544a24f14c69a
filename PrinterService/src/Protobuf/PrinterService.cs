#pragma warning disable CS1591, CS0612, CS3021
namespace PrinterService.Protobuf
{

    /// <summary>
    /// One canister entry inside PrinterHistory.canisters. The Name in ProtoContract only names the
    /// message in generated schema; the wire carries tag numbers alone, so renaming the class or
    /// its properties keeps old bytes readable.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"HistoricCanister")]
    public class HistoricCanister : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Starts as "", which matches DefaultValue. A new instance and one decoded from bytes that
        /// lack tag 1 both read "", and an empty serial is not written at all.
        /// </summary>
        private string _serial = "";
        /// <summary>
        /// Tag 1 is this field's wire identity. Changing the number makes existing encoded data
        /// land in a different field, or in the extension store.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"serial", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string serial
        {
            get { return _serial; }
            set { _serial = value; }
        }

        private string _batch_number = "";
        /// <summary>
        /// Tag 2. The same empty-string rule applies: "" costs no bytes and comes back as "".
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"batch_number", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string batch_number
        {
            get { return _batch_number; }
            set { _batch_number = value; }
        }

        private string _name = "";
        /// <summary>
        /// Tag 3 of HistoricCanister. It is independent of the name fields on Printer and
        /// PrinterConfiguration, which belong to other messages.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Typed as string, not bool, so whatever text the sender puts here round-trips unchanged
        /// and nothing parses it.
        /// </summary>
        private string _is_support = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"is_support", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string is_support
        {
            get { return _is_support; }
            set { _is_support = value; }
        }

        /// <summary>
        /// Readonly, so the list reference is never swapped. protobuf-net adds one element for each
        /// occurrence of tag 5 it reads, and decoding into an instance that already has items
        /// appends to them.
        /// </summary>
        private readonly global::System.Collections.Generic.List<HistoricCanisterValue> _canister_values = new global::System.Collections.Generic.List<HistoricCanisterValue>();
        /// <summary>
        /// Repeated members carry no IsRequired or DefaultValue because presence is expressed by
        /// count. An empty list writes nothing and decodes back as an empty list.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, Name=@"canister_values", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<HistoricCanisterValue> canister_values
        {
            get { return _canister_values; }
        }

        /// <summary>
        /// Stays null until protobuf-net meets a tag this class does not declare. It then holds
        /// those raw fields so that serializing the object again emits them unchanged.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Explicit interface implementation used by protobuf-net. The Extensible helper allocates
        /// the store only when createIfMissing is true, so a reader passing false may get null
        /// back.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    }
    /// <summary>
    /// Root history message. Its fields begin at tag 2, so tag 1 is undeclared; an incoming tag 1
    /// goes into extensionObject instead of being dropped.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"PrinterHistory")]
    public class PrinterHistory : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Tag 2 string. An empty watermark is omitted on write and restored as "" on read.
        /// </summary>
        private string _watermark = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"watermark", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string watermark
        {
            get { return _watermark; }
            set { _watermark = value; }
        }

        /// <summary>
        /// Repeated tag 3. The order of jobs on the wire is kept as list order.
        /// </summary>
        private readonly global::System.Collections.Generic.List<HistoricPrintJob> _jobs = new global::System.Collections.Generic.List<HistoricPrintJob>();
        [global::ProtoBuf.ProtoMember(3, Name=@"jobs", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<HistoricPrintJob> jobs
        {
            get { return _jobs; }
        }

        /// <summary>
        /// Repeated tag 4 of the HistoricCanister messages defined above, each carrying its own
        /// nested canister_values list.
        /// </summary>
        private readonly global::System.Collections.Generic.List<HistoricCanister> _canisters = new global::System.Collections.Generic.List<HistoricCanister>();
        [global::ProtoBuf.ProtoMember(4, Name=@"canisters", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<HistoricCanister> canisters
        {
            get { return _canisters; }
        }

        /// <summary>
        /// Reuses the Property record, the same type that Properties.property_map holds, so
        /// metadata entries carry key, value, unit and decimal_places.
        /// </summary>
        private readonly global::System.Collections.Generic.List<Property> _printerHistoryMetadata = new global::System.Collections.Generic.List<Property>();
        [global::ProtoBuf.ProtoMember(5, Name=@"printerHistoryMetadata", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<Property> printerHistoryMetadata
        {
            get { return _printerHistoryMetadata; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// A single-field message nested into Printer under tag 7. Wrapping the name in its own message
    /// lets a Printer tell "no configuration" (null) apart from a configuration with an empty name.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name =@"PrinterConfiguration")]
    public class PrinterConfiguration : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Tag 1 inside PrinterConfiguration. "" is the default and is not written.
        /// </summary>
        private string _name = "";
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// A message wrapping one repeated job list. Printer uses it twice, for tag 9 and tag 12. A
    /// null PrinterQueue property writes nothing, while a non-null empty queue is written as a
    /// zero-length nested message, so a reader can tell the two apart.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name = @"PrinterQueue")]
    public class PrinterQueue : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// Repeated tag 1. Decoding appends each job in wire order.
        /// </summary>
        private readonly global::System.Collections.Generic.List<PrintJob> _jobs = new global::System.Collections.Generic.List<PrintJob>();
        [global::ProtoBuf.ProtoMember(1, Name = @"jobs", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<PrintJob> jobs
        {
            get { return _jobs; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    }

    /// <summary>
    /// Generic key/value record with an optional unit and decimal_places. Value is kept as text,
    /// and nothing in this class formats or rounds it using decimal_places.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name = @"Property")]
    public class Property : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Tag 1. An empty key is omitted on write like any other default string.
        /// </summary>
        private string _key = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"key", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string key
        {
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// Tag 2. The backing field name matches the setter's implicit parameter name, and the
        /// assignment writes the parameter into the field.
        /// </summary>
        private string _value = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"value", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Tag 3. An absent unit decodes as "".
        /// </summary>
        private string _unit = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"unit", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        /// <summary>
        /// Starts at 0, which equals DefaultValue, so 0 is never written and a missing tag 4 reads
        /// back as 0.
        /// </summary>
        private int _decimal_places = default;
        /// <summary>
        /// TwosComplement is a plain varint. For example, 2 encodes in one byte, while a negative
        /// value uses the full ten-byte form that protobuf uses for negative int32.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"decimal_places", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int decimal_places
        {
            get { return _decimal_places; }
            set { _decimal_places = value; }
        }

        /// <summary>
        /// Holds tags unknown to Property so they survive a decode-then-encode pass.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Wraps a list of Property records. Despite the name property_map it is a list, so duplicate
    /// keys are kept in order and no lookup or de-duplication happens here.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name = @"Properties")]
    public class Properties : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// Repeated tag 1 inside Properties, reached from Printer through tag 10.
        /// </summary>
        private readonly global::System.Collections.Generic.List<Property> _property_map = new global::System.Collections.Generic.List<Property>();
        [global::ProtoBuf.ProtoMember(1, Name = @"property_map", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<Property> property_map
        {
            get { return _property_map; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// The only contract here with a required field and no DefaultValue. protobuf-net writes a
    /// required member even when it holds a default value such as "".
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name = @"DeniedPrinter")]
    public class DeniedPrinter : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Unlike the other string fields, this one has no initializer, so a freshly constructed
        /// DeniedPrinter has a null id until it is set or decoded.
        /// </summary>
        private string _id;
        /// <summary>
        /// IsRequired = true makes tag 1 always be emitted, instead of being skipped when empty.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
              => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// The main printer record returned by list, connect and add calls. Tags run 1 to 16 with 6
    /// undeclared, so a field arriving under tag 6 is held in extensionObject.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name = @"Printer")]
    public class Printer : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Tag 1 string. Request classes such as ConnectToPrinterRequest carry a printer_id string
        /// of their own alongside this record.
        /// </summary>
        private string _id = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Tag 2. The address is kept as unchecked text; nothing here parses or validates it.
        /// </summary>
        private string _ip_address = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"ip_address", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ip_address
        {
            get { return _ip_address; }
            set { _ip_address = value; }
        }

        private string _name = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Bool defaulting to false, and false is not written. A reader cannot tell "sent as false"
        /// from "not sent".
        /// </summary>
        private bool _connected = default;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"connected", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool connected
        {
            get { return _connected; }
            set { _connected = value; }
        }

        /// <summary>
        /// Nested message, null by default. It is omitted when null, so readers have to null-check
        /// it after decoding.
        /// </summary>
        private PrinterInfo _printer_info = default;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"printer_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(PrinterInfo))]
        public PrinterInfo printer_info
        {
            get { return _printer_info; }
            set { _printer_info = value; }
        }

        /// <summary>
        /// Tag 7 holds the PrinterConfiguration above and is null unless the sender included it.
        /// </summary>
        private PrinterConfiguration _printer_configuration = default;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"printer_configuration", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(PrinterConfiguration))]
        public PrinterConfiguration printer_configuration
        {
            get { return _printer_configuration; }
            set { _printer_configuration = value; }
        }

        /// <summary>
        /// Nested status message under tag 8. PrinterStatusResponse wraps the same type under its
        /// own tag 1.
        /// </summary>
        private PrinterStatus _printer_status = default;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"printer_status", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(PrinterStatus))]
        public PrinterStatus printer_status
        {
            get { return _printer_status; }
            set { _printer_status = value; }
        }

        /// <summary>
        /// Current queue under tag 9. Tag 12 below uses the same PrinterQueue type for history, so
        /// the two differ only by tag.
        /// </summary>
        private PrinterQueue _printer_queue = default;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"printer_queue", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(PrinterQueue))]
        public PrinterQueue printer_queue
        {
            get { return _printer_queue; }
            set { _printer_queue = value; }
        }

        /// <summary>
        /// The Properties wrapper under tag 10. Null when absent, as opposed to an empty list when
        /// present but empty.
        /// </summary>
        private Properties _properties = default;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"properties", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(Properties))]
        public Properties properties
        {
            get { return _properties; }
            set { _properties = value; }
        }

        /// <summary>
        /// Tag 11 bool, with the same false-is-omitted rule as connected.
        /// </summary>
        private bool _authenticated = default;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"authenticated", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool authenticated
        {
            get { return _authenticated; }
            set { _authenticated = value; }
        }

        /// <summary>
        /// Second PrinterQueue slot under tag 12. Its length is not limited by anything in this
        /// class; GetPrintersRequest.printer_queue_history_limit is only a number carried in the
        /// request.
        /// </summary>
        private PrinterQueue _printer_queue_history = default;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"printer_queue_history", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(PrinterQueue))]
        public PrinterQueue printer_queue_history
        {
            get { return _printer_queue_history; }
            set { _printer_queue_history = value; }
        }
        /// <summary>
        /// Repeated tag 13, getter-only like every list here. Callers add to it and cannot assign a
        /// new list.
        /// </summary>
        private readonly global::System.Collections.Generic.List<Capability> _capabilities = new global::System.Collections.Generic.List<Capability>();
        [global::ProtoBuf.ProtoMember(13, Name=@"capabilities", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<Capability> capabilities
        {
            get { return _capabilities; }
        }

        /// <summary>
        /// Tag 14 bool. Defaults to false when missing.
        /// </summary>
        private bool _reachable = default;
        [global::ProtoBuf.ProtoMemberAttribute(14, IsRequired = false, Name=@"reachable", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool reachable
        {
            get { return _reachable; }
            set { _reachable = value; }
        }

        /// <summary>
        /// Nested message under tag 15, null unless sent.
        /// </summary>
        private Shield _shield = default;
        [global::ProtoBuf.ProtoMemberAttribute(15, IsRequired = false, Name=@"shield", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(Shield))]
        public Shield shield
        {
            get { return _shield; }
            set { _shield = value; }
        }

        /// <summary>
        /// Tag 16 bool, stored separately from connected under tag 4. Both default to false.
        /// </summary>
        private bool _connected_locally = default;
        [global::ProtoBuf.ProtoMemberAttribute(16, IsRequired = false, Name=@"connected_locally", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool connected_locally
        {
            get { return _connected_locally; }
            set { _connected_locally = value; }
        }

        /// <summary>
        /// Extension store for Printer. Because Printer is nested in several responses, unknown
        /// tags at this level survive each of them.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Query for the printer list. It carries an offline flag, a history limit and a list of denied
    /// printer ids.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name = @"GetPrintersRequest")]
    public class GetPrintersRequest : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Defaults to false, so only a true value is written.
        /// </summary>
        private bool _include_offline = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"include_offline", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool include_offline
        {
            get { return _include_offline; }
            set { _include_offline = value; }
        }

        /// <summary>
        /// Starts at 20, the same as DefaultValue. Setting 20 writes nothing and a reader still
        /// sees 20. Setting 5 writes tag 2. Setting 0 also writes tag 2, because 0 differs from the
        /// default 20.
        /// </summary>
        private uint _printer_queue_history_limit = (uint)20;
        /// <summary>
        /// An unsigned varint. For example, 20 takes one byte and 300 takes two.
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"printer_queue_history_limit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue((uint)20)]
        public uint printer_queue_history_limit
        {
            get { return _printer_queue_history_limit; }
            set { _printer_queue_history_limit = value; }
        }
        /// <summary>
        /// Repeated tag 3 of DeniedPrinter, each element forcing its id onto the wire.
        /// </summary>
        private readonly global::System.Collections.Generic.List<DeniedPrinter> _denied_printers = new global::System.Collections.Generic.List<DeniedPrinter>();
        [global::ProtoBuf.ProtoMember(3, Name=@"denied_printers", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<DeniedPrinter> denied_printers
        {
            get { return _denied_printers; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Response holding only the list of Printer records under tag 1.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name = @"GetPrintersResponse")]
    public class GetPrintersResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Appended in wire order. Each element is a full Printer with its own nested messages.
        /// </summary>
        private readonly global::System.Collections.Generic.List<Printer> _printers = new global::System.Collections.Generic.List<Printer>();
        [global::ProtoBuf.ProtoMember(1, Name=@"printers", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<Printer> printers
        {
            get { return _printers; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Connect request identifying a printer and a client, with an opaque auth string.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"ConnectToPrinterRequest")]
    public class ConnectToPrinterRequest : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Tag 1. An empty id is simply omitted, and nothing here rejects it.
        /// </summary>
        private string _printer_id = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string printer_id
        {
            get { return _printer_id; }
            set { _printer_id = value; }
        }

        /// <summary>
        /// Tag 2 string, with the usual empty-is-default rule.
        /// </summary>
        private string _client_id = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"client_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string client_id
        {
            get { return _client_id; }
            set { _client_id = value; }
        }

        /// <summary>
        /// Opaque text carried as-is. ConnectToPrinterResponse has a field of the same name under
        /// tag 2 of its own message.
        /// </summary>
        private string _auth_info = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"auth_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string auth_info
        {
            get { return _auth_info; }
            set { _auth_info = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Reply to a connect request, with the resulting Printer and auth text.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name = @"ConnectToPrinterResponse")]
    public class ConnectToPrinterResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Null when the sender omitted it, so callers check it before use.
        /// </summary>
        private Printer _printer = default;
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"printer", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(Printer))]
        public Printer printer
        {
            get { return _printer; }
            set { _printer = value; }
        }

        /// <summary>
        /// Tag 2 string. An empty value is not written.
        /// </summary>
        private string _auth_info = "";
        [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"auth_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string auth_info
        {
            get { return _auth_info; }
            set { _auth_info = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// One name/value option pair, attached as a repeated field of SubmitPrintJobRequest.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"PrinterSpecificOptions")]
    public class PrinterSpecificOptions : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Tag 1 text. Nothing here checks names, and the same name may repeat in the list.
        /// </summary>
        private string _option_name = "";
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"option_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string option_name
        {
            get { return _option_name; }
            set { _option_name = value; }
        }

        /// <summary>
        /// Tag 2 text, kept as a string regardless of what the option means.
        /// </summary>
        private string _option_value = "";
        [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"option_value", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string option_value
        {
            get { return _option_value; }
            set { _option_value = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Job submission request carrying target printer, file and owner names, chunking numbers and
    /// extra options.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name = @"SubmitPrintJobRequest")]
    public class SubmitPrintJobRequest : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Tag 1. It has the same wire number as printer_id in the other request messages, but each
        /// message numbers its own fields.
        /// </summary>
        private string _printer_id = "";
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string printer_id
        {
            get { return _printer_id; }
            set { _printer_id = value; }
        }

        /// <summary>
        /// Tag 2 string, passed through unchanged.
        /// </summary>
        private string _filename = "";
        [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"filename", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string filename
        {
            get { return _filename; }
            set { _filename = value; }
        }

        private string _owner = "";
        [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"owner", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        /// <summary>
        /// Tag 4 string, separate from filename under tag 2.
        /// </summary>
        private string _jobname = "";
        [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"jobname", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string jobname
        {
            get { return _jobname; }
            set { _jobname = value; }
        }

        /// <summary>
        /// Unsigned, starts at 0 and matches DefaultValue, so 0 is omitted and an absent field
        /// reads as 0.
        /// </summary>
        private uint _chunks_in_transit = default;
        [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name=@"chunks_in_transit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint chunks_in_transit
        {
            get { return _chunks_in_transit; }
            set { _chunks_in_transit = value; }
        }

        /// <summary>
        /// Another unsigned varint defaulting to 0. This class does no arithmetic with it or with
        /// chunks_in_transit.
        /// </summary>
        private uint _chunk_size = default;
        [global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name=@"chunk_size", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint chunk_size
        {
            get { return _chunk_size; }
            set { _chunk_size = value; }
        }

        /// <summary>
        /// Repeated tag 7 of option pairs, in sender order.
        /// </summary>
        private readonly global::System.Collections.Generic.List<PrinterSpecificOptions> _printer_specific_options = new global::System.Collections.Generic.List<PrinterSpecificOptions>();
        [global::ProtoBuf.ProtoMemberAttribute(7, Name=@"printer_specific_options", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<PrinterSpecificOptions> printer_specific_options
        {
            get { return _printer_specific_options; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    }

    /// <summary>
    /// Reply to a job submission, with the resulting PrintJob under tag 1.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name = @"SubmitPrintJobResponse")]
    public class SubmitPrintJobResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Null by default and when absent from the bytes.
        /// </summary>
        private PrintJob _print_job = default;
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"print_job", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(PrintJob))]
        public PrintJob print_job
        {
            get { return _print_job; }
            set { _print_job = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    }

    /// <summary>
    /// Queue edit request naming a printer, an operation and the job it applies to.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name = @"ModifyPrinterQueueRequest")]
    public class ModifyPrinterQueueRequest : global::ProtoBuf.IExtensible
    {
        private string _printer_id = "";
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string printer_id
        {
            get { return _printer_id; }
            set { _printer_id = value; }
        }

        /// <summary>
        /// The enum is encoded as its underlying integer in a varint.
        /// </summary>
        private PrinterQueueOperation _operation = default;
        [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"operation", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(PrinterQueueOperation.REMOVE)]
        public PrinterQueueOperation operation
        {
            get { return _operation; }
            set { _operation = value; }
        }

        /// <summary>
        /// Tag 3 nested job, null unless supplied.
        /// </summary>
        private PrintJob _print_job = default;
        [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"print_job", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(PrintJob))]
        public PrintJob print_job
        {
            get { return _print_job; }
            set { _print_job = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Status query keyed only by printer id.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name = @"PrinterStatusRequest")]
    public class PrinterStatusRequest : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Tag 1. An empty id is not written and decodes back as "".
        /// </summary>
        private string _printer_id = "";
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string printer_id
        {
            get { return _printer_id; }
            set { _printer_id = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Reply carrying one PrinterStatus under tag 1.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name = @"PrinterStatusResponse")]
    public class PrinterStatusResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Null when the sender omitted it.
        /// </summary>
        private PrinterStatus _printer_status = default;
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"printer_status", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(PrinterStatus))]
        public PrinterStatus printer_status
        {
            get { return _printer_status; }
            set { _printer_status = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Request to add a printer by address and a technology string.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name = @"AddPrinterRequest")]
    public class AddPrinterRequest : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Address as unchecked text under tag 1.
        /// </summary>
        private string _printer_ip_address = "";
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"printer_ip_address", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string printer_ip_address
        {
            get { return _printer_ip_address; }
            set { _printer_ip_address = value; }
        }

        /// <summary>
        /// Tag 2 free-form string. Nothing here restricts it to known values.
        /// </summary>
        private string _technology = "";
        [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"technology", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string technology
        {
            get { return _technology; }
            set { _technology = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Reply to an add request, with the created Printer under tag 1.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name = @"AddPrinterResponse")]
    public class AddPrinterResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Null if the sender did not include a printer.
        /// </summary>
        private Printer _printer = default;
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"printer", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(Printer))]
        public Printer printer
        {
            get { return _printer; }
            set { _printer = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Authentication request keyed by printer id alone.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name = @"AuthenticatePrinterRequest")]
    public class AuthenticatePrinterRequest : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// Tag 1 string. Empty is the default and is omitted.
        /// </summary>
        private string _printer_id = "";
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string printer_id
        {
            get { return _printer_id; }
            set { _printer_id = value; }
        }

        /// <summary>
        /// Extension store, as in every contract in this namespace, so tags added later on the wire
        /// are kept rather than lost.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS3021
