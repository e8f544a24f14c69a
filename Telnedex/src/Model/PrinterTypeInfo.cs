/*
 * Protocol Buffers pair for looking up one printer type: the request names a PrinterType, and the
 * response returns a PrinterGender object. The request field is omitted from the wire until it is
 * assigned.
 */
namespace Telnedex.Model
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using System.ComponentModel;
    using ProtoBuf;

    [ProtoContract()]
    public class GetPrinterTypeInfoRequest : IExtensible {
      private IExtension __pbn__extensionData;
      IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

      [ProtoMember(1)]
      [DefaultValue(Telnedex.Model.PrinterType.bst1230)]
      public Telnedex.Model.PrinterType type
      {
          // Unset reads the PrinterType member with numeric value 0, even though the DefaultValue
          // attribute names bst1230.
          get { return __pbn__type.GetValueOrDefault(); }
          set { __pbn__type = value; }
      }
      public bool ShouldSerializetype() => __pbn__type != null;
      public void Resettype() => __pbn__type = null;
      private Telnedex.Model.PrinterType? __pbn__type;

    }


    [ProtoContract()]
    public class GetPrinterTypeInfoResponse : IExtensible {
      private IExtension __pbn__extensionData;
      IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

      [ProtoMember(1)]
      public Telnedex.Model.PrinterGender typeInfo { get; set; }
    }

}
