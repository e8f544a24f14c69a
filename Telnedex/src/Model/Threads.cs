/*
 * Protocol Buffers pair for a threads call: the request carries one dump_all flag, and the
 * response returns a single threads string. The flag keeps a nullable backing field, so it is only
 * sent once assigned.
 */
using ProtoBuf;
using System.ComponentModel;

namespace Telnedex.Model
{
    [ProtoContract()]
    public class ThreadsRequest : IExtensible {
      private IExtension __pbn__extensionData;
      IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

      [ProtoMember(1)]
      public bool dump_all
      {
          // Unset reads false; ShouldSerializedump_all is what tells this apart from an explicit
          // false.
          get { return __pbn__dump_all.GetValueOrDefault(); }
          set { __pbn__dump_all = value; }
      }
      public bool ShouldSerializedump_all() => __pbn__dump_all != null;
      public void Resetdump_all() => __pbn__dump_all = null;
      private bool? __pbn__dump_all;

    }

    [ProtoContract()]
    public class ThreadsResponse : IExtensible {
      private IExtension __pbn__extensionData;
      IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

      [ProtoMember(1)]
      [DefaultValue("")]
      public string threads
      {
          // A response without the field reads as "" instead of null.
          get { return __pbn__threads ?? ""; }
          set { __pbn__threads = value; }
      }
      public bool ShouldSerializethreads() => __pbn__threads != null;
      public void Resetthreads() => __pbn__threads = null;
      private string __pbn__threads;

    }
}
