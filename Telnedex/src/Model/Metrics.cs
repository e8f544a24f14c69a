/*
 * Protocol Buffers pair for a metrics call: the request carries one include_all flag, and the
 * response returns the metrics as a single string. The flag keeps a nullable backing field, so an
 * unset flag is left off the wire.
 */
namespace Telnedex.Model
{
  using System.Collections.Generic;
  using Newtonsoft.Json;
  using NLog;
  using ProtoBuf;

  [ProtoContract()]
  public class MetricsRequest : IExtensible {
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1)]
    public bool include_all
    {
        get { return __pbn__include_all.GetValueOrDefault(); }
        set { __pbn__include_all = value; }
    }
    public bool ShouldSerializeinclude_all() => __pbn__include_all != null;
    public void Resetinclude_all() => __pbn__include_all = null;
    /// <summary>
    /// Unset reads false; ShouldSerializeinclude_all is what separates it from an explicit false.
    /// </summary>
    private bool? __pbn__include_all;

  }


  [ProtoContract()]
  public class MetricsResponse : IExtensible {
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1)]
    [System.ComponentModel.DefaultValue("")]
    public string metrics_data
    {
        // A response with no data reads as "" instead of null.
        get { return __pbn__metrics_data ?? ""; }
        set { __pbn__metrics_data = value; }
    }
    public bool ShouldSerializemetrics_data() => __pbn__metrics_data != null;
    public void Resetmetrics_data() => __pbn__metrics_data = null;
    private string __pbn__metrics_data;

  }

}
