/*
 * Describes a generation job as a protobuf-net message. It holds printer and operation types, the
 * input and job folder paths, a job name, an optional user and image, and a compression flag.
 */
using ProtoBuf;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
namespace Telnedex.Model
{
  [ProtoContract(Name = "GenerateRequest")]
  public class GenerateRequest : IExtensible
  {
    private IExtension __pbn__extensionData;
    private string __pbn__user;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);
    }

    [ProtoMember(1, IsRequired = true)]
    public PrinterType printerType { get; set; }

    /// <summary>
    /// IsRequired makes protobuf-net write this member even when it equals its default. A newly
    /// constructed request starts with OperationCmb.
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public OperationType operationType { get; set; } = OperationType.OperationCmb;

    [ProtoMember(3, IsRequired = true)]
    public string stlFilePath { get; set; }

    [ProtoMember(4, IsRequired = true)]
    public string prmFilePath { get; set; }

    [ProtoMember(5, IsRequired = true)]
    public string jobFolderPath { get; set; }

    [ProtoMember(6, IsRequired = true)]
    public string jobName { get; set; }

    [ProtoMember(7)]
    [DefaultValue("")]
    public string user
    {
      get
      {
        return this.__pbn__user ?? "";
      }
      set
      {
        this.__pbn__user = value;
      }
    }

    public bool ShouldSerializeuser()
    {
      return this.__pbn__user != null;
    }

    public void Resetuser()
    {
      this.__pbn__user = null;
    }

    /// <summary>
    /// Optional: it stays null, and is not written, until a DataUrl is assigned.
    /// </summary>
    [ProtoMember(8)]
    public DataUrl imageData { get; set; }

    /// <summary>
    /// Because this member is required, a false value is still written, so a reader always receives
    /// the flag.
    /// </summary>
    [ProtoMember(9, IsRequired = true)]
    public bool compressed { get; set; }
  }
}
