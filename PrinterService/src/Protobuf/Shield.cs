/*
 * Defines protobuf-net messages that nest into one another. Shield holds an optional
 * ShieldSystemData and an optional ShieldConfigData; ShieldConfigData holds an optional
 * PrinterConfigData, which holds a list of FirewallConfigData entries. Equipments, made of three
 * address strings, stands apart from that tree. Each class keeps unknown tags in its own extension
 * object. Each non-list member is left off the wire when it equals its declared default, so empty
 * strings, zeros, false and null children are not transmitted.
 */
namespace PrinterService.Protobuf
{
  /// <summary>
  /// Both children start as null, and a Shield read without tag 1 or tag 2 leaves that child null,
  /// so each one must be null-checked before its fields are read.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"Shield")]
  public class Shield : global::ProtoBuf.IExtensible
  {
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"dranerix_ot_system_information_data", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public PrinterService.Protobuf.ShieldSystemData dranerix_ot_system_information_data
    {
      get { return _dranerix_ot_system_information_data; }
      set { _dranerix_ot_system_information_data = value; }
    }
      /// <summary>
      /// The backing field is declared after its property; declaration order has no effect, because
      /// protobuf-net writes members in tag-number order.
      /// </summary>
      private PrinterService.Protobuf.ShieldSystemData _dranerix_ot_system_information_data = null;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"dranerix_ot_configuration_data", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public PrinterService.Protobuf.ShieldConfigData dranerix_ot_configuration_data
    {
      get { return _dranerix_ot_configuration_data; }
      set { _dranerix_ot_configuration_data = value; }
    }
      private PrinterService.Protobuf.ShieldConfigData _dranerix_ot_configuration_data = null;

    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Unknown tags are preserved per nested message: those inside ShieldSystemData or
    /// ShieldConfigData go to that object's own extension, not to the outer Shield.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  /// <summary>
  /// ShieldSystemData uses tags 1–4, 6, 8–10 and 12–17. Values arriving under 5, 7 or 11 have no
  /// member here and are kept in the extension object instead of being dropped.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ShieldSystemData")]
  public class ShieldSystemData : global::ProtoBuf.IExtensible
  {
      /// <summary>
      /// unique_id, machine_id and equipment_serial_number are separate strings; none of them is
      /// checked for uniqueness or format here.
      /// </summary>
      private string _unique_id = "";
      [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"unique_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue("")]
      public string unique_id
      {
      get { return _unique_id; }
      set { _unique_id = value; }
      }

      private string _architecture = "";
      [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"architecture", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue("")]
      public string architecture
      {
      get { return _architecture; }
      set { _architecture = value; }
      }

      private string _machine_id = "";
      [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"machine_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue("")]
      public string machine_id
      {
      get { return _machine_id; }
      set { _machine_id = value; }
      }

      /// <summary>
      /// The version strings are stored and sent exactly as given; nothing in this class parses or
      /// compares them.
      /// </summary>
      private string _dranerix_version = "";
      [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"dranerix_version", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue("")]
      public string dranerix_version
      {
      get { return _dranerix_version; }
      set { _dranerix_version = value; }
      }
      
      private string _api_version = "";
      [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"api_version", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue("")]
      public string api_version
      {
      get { return _api_version; }
      set { _api_version = value; }
      }
      
      private string _update_service_version = "";
      [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"update_service_version", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue("")]
      public string update_service_version
      {
      get { return _update_service_version; }
      set { _update_service_version = value; }
      }
      private double _dranerix_ot_license_expiration_date = default(double);
      /// <summary>
      /// A double under FixedSize is always 8 bytes. Its unit is not fixed by this class, and 0.0
      /// is both the default and the value seen when tag 9 is absent.
      /// </summary>
      [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"dranerix_ot_license_expiration_date", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
      [global::System.ComponentModel.DefaultValue(default(double))]
      public double dranerix_ot_license_expiration_date
      {
        get { return _dranerix_ot_license_expiration_date; }
        set { _dranerix_ot_license_expiration_date = value; }
      }

      private bool _is_license_enabled = default(bool);
      /// <summary>
      /// is_license_enabled, is_license_valid and was_license_ever_loaded are independent flags,
      /// and nothing here derives one from another. Each false value is omitted, so a reader sees
      /// false both when the sender said false and when it sent nothing.
      /// </summary>
      [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"is_license_enabled", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue(default(bool))]
      public bool is_license_enabled
      {
        get { return _is_license_enabled; }
        set { _is_license_enabled = value; }
      }

      private bool _is_license_valid = default(bool);
      [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"is_license_valid", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue(default(bool))]
      public bool is_license_valid
      {
        get { return _is_license_valid; }
        set { _is_license_valid = value; }
      }

      private ulong _remaining_license_credits = default(ulong);
      /// <summary>
      /// remaining_license_credits is unsigned and cannot go below 0. A caller subtracting 5 from 3
      /// in unchecked ulong arithmetic would get 18446744073709551614 instead of a negative count.
      /// It is always written as 8 bytes unless it is 0.
      /// </summary>
      [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name = @"remaining_license_credits", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
      [global::System.ComponentModel.DefaultValue(default(ulong))]
      public ulong remaining_license_credits
      {
        get { return _remaining_license_credits; }
        set { _remaining_license_credits = value; }
      }

      private string _equipment_name = "";
      [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name = @"equipment_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue("")]
      public string equipment_name
      {
      get { return _equipment_name; }
      set { _equipment_name = value; }
      }

      private string _equipment_serial_number = "";
      [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name = @"equipment_serial_number", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue("")]
      public string equipment_serial_number
      {
      get { return _equipment_serial_number; }
      set { _equipment_serial_number = value; }
      }
      private bool _is_firewall_up = default(bool);
      /// <summary>
      /// This flag and the FirewallConfigData entries under PrinterConfigData are not linked in
      /// code; nothing keeps them consistent.
      /// </summary>
      [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name = @"is_firewall_up", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue(default(bool))]
      public bool is_firewall_up
      {
        get { return _is_firewall_up; }
        set { _is_firewall_up = value; }
      }
      private bool _was_license_ever_loaded = default(bool);
      [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name = @"was_license_ever_loaded", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue(default(bool))]
      public bool was_license_ever_loaded
      {
        get { return _was_license_ever_loaded; }
        set { _was_license_ever_loaded = value; }
      }
      



    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ShieldConfigData")]
  public class ShieldConfigData : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// use_v6_v4_proxy is a string, not a bool, so any value, including "false", is sent as text;
    /// only the empty string is omitted.
    /// </summary>
    private string _use_v6_v4_proxy = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"use_v6_v4_proxy", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string use_v6_v4_proxy
    {
      get { return _use_v6_v4_proxy; }
      set { _use_v6_v4_proxy = value; }
    }
    /// <summary>
    /// printer_configuration is a nested PrinterConfigData sub-message. It is skipped on write when
    /// null and stays null after reading a message without tag 2.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"printer_configuration", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public PrinterService.Protobuf.PrinterConfigData printer_configuration
    {
      get { return _printer_configuration; }
      set { _printer_configuration = value; }
    }
      private PrinterService.Protobuf.PrinterConfigData _printer_configuration = null;
      /// <summary>
      /// callback_url is carried as plain text and is not parsed in this class.
      /// </summary>
      private string _callback_url = "";
      [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"callback_url", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue("")]
      public string callback_url
      {
      get { return _callback_url; }
      set { _callback_url = value; }
      }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PrinterConfigData")]
  public class PrinterConfigData : global::ProtoBuf.IExtensible
  {
      /// <summary>
      /// The repeated strings printer_types and attributes may hold duplicates and keep entries in
      /// the order they arrive; nothing here sorts or de-duplicates them.
      /// </summary>
      private readonly global::System.Collections.Generic.List<string> _printer_types = new global::System.Collections.Generic.List<string>();
      [global::ProtoBuf.ProtoMember(1, Name = @"printer_types", DataFormat = global::ProtoBuf.DataFormat.Default)]
      public global::System.Collections.Generic.List<string> printer_types
      {
      get { return _printer_types; }
      }

      private string _description = "";
      [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"description", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue("")]
      public string description
      {
      get { return _description; }
      set { _description = value; }
      }

      /// <summary>
      /// Each firewall_configuration entry is a separate FirewallConfigData sub-message under tag
      /// 3, and reading appends entries to this existing list.
      /// </summary>
      private readonly global::System.Collections.Generic.List<PrinterService.Protobuf.FirewallConfigData> _firewall_configuration = new global::System.Collections.Generic.List<PrinterService.Protobuf.FirewallConfigData>();
      [global::ProtoBuf.ProtoMember(3, Name = @"firewall_configuration", DataFormat = global::ProtoBuf.DataFormat.Default)]
      public global::System.Collections.Generic.List<PrinterService.Protobuf.FirewallConfigData> firewall_configuration
      {
      get { return _firewall_configuration; }
      }

      private readonly global::System.Collections.Generic.List<string> _attributes = new global::System.Collections.Generic.List<string>();
      [global::ProtoBuf.ProtoMember(4, Name = @"attributes", DataFormat = global::ProtoBuf.DataFormat.Default)]
      public global::System.Collections.Generic.List<string> attributes
      {
      get { return _attributes; }
      }
      /// <summary>
      /// configuration_format_version and configuration_version_number are both strings; "" in
      /// either means not set, and that field is not written.
      /// </summary>
      private string _configuration_format_version = "";
      [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"configuration_format_version", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue("")]
      public string configuration_format_version
      {
      get { return _configuration_format_version; }
      set { _configuration_format_version = value; }
      }
      private string _configuration_version_number = "";
      [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"configuration_version_number", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue("")]
      public string configuration_version_number
      {
      get { return _configuration_version_number; }
      set { _configuration_version_number = value; }
      }



    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"FirewallConfigData")]
  public class FirewallConfigData : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// FixedSize makes port a 4-byte fixed32 value. Port 443 takes 4 bytes instead of the 2 a
    /// varint would use, and port 0 is the default and is omitted. A uint allows values above
    /// 65535, and no range check is made here.
    /// </summary>
    private uint _port = default(uint);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"port", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint port
    {
      get { return _port; }
      set { _port = value; }
    }
    /// <summary>
    /// protocol, direction and subnet are free strings; nothing here restricts them to a set of
    /// values or parses the subnet.
    /// </summary>
    private string _protocol = "";
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"protocol", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string protocol
    {
      get { return _protocol; }
      set { _protocol = value; }
    }
    private string _direction = "";
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"direction", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string direction
    {
      get { return _direction; }
      set { _direction = value; }
    }
    private string _subnet = "";
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"subnet", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string subnet
    {
      get { return _subnet; }
      set { _subnet = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"Equipments")]
  public class Equipments : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Addresses are kept as strings, so MAC and IP formats are not checked, and each empty field
    /// is omitted when written.
    /// </summary>
    private string _equipment_mac_address = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"equipment_mac_address", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string equipment_mac_address
    {
      get { return _equipment_mac_address; }
      set { _equipment_mac_address = value; }
    }
    private string _equipment_ip_address = "";
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"equipment_ip_address", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string equipment_ip_address
    {
      get { return _equipment_ip_address; }
      set { _equipment_ip_address = value; }
    }
    private string _bridge_alias_ip_address = "";
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"bridge_alias_ip_address", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string bridge_alias_ip_address
    {
      get { return _bridge_alias_ip_address; }
      set { _bridge_alias_ip_address = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Equipments keeps its own unknown tags, separately from the Shield tree.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
}
