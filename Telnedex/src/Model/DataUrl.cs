/*
 * Wraps a named data URL as a protobuf-net message and converts between files, URL text and raw
 * bytes. FromFile reads a file and looks up its MIME type in the extension table that the static
 * constructor fills. It then base64-encodes the bytes and builds "data:<mime>;base64,<payload>".
 * OpenStream goes the other way: it matches the stored text against the static regex and decodes
 * everything after the first comma. Both name and data read as empty strings when unset, so the
 * empty checks in the constructor and in ExtractContent also catch a message that arrived without
 * data.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.ComponentModel;
namespace Telnedex.Model
{
  [ProtoContract(Name = "DataUrl")]
  public class DataUrl : IExtensible
  {
    private IExtension __pbn__extensionData;
    private string __pbn__name;
    private string __pbn__data;
    private const string DataSchemeValue = "data:";
    /// <summary>
    /// Maps lower-cased extensions, dot included, to MIME types. Only ".png" and ".jpeg" are
    /// registered, so GetMimeMapping rejects any other extension.
    /// </summary>
    private static readonly Dictionary<string, string> SupportedExtenstions;
    private static readonly Regex DataUrlDataRegEx;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);
    }

    [ProtoMember(1)]
    [DefaultValue("")]
    public string name
    {
      get
      {
        return this.__pbn__name ?? "";
      }
      set
      {
        this.__pbn__name = value;
      }
    }

    public bool ShouldSerializename()
    {
      return this.__pbn__name != null;
    }

    public void Resetname()
    {
      this.__pbn__name = null;
    }

    [ProtoMember(2)]
    [DefaultValue("")]
    public string data
    {
      get
      {
        return this.__pbn__data ?? "";
      }
      set
      {
        this.__pbn__data = value;
      }
    }

    public bool ShouldSerializedata()
    {
      return this.__pbn__data != null;
    }

    public void Resetdata()
    {
      this.__pbn__data = null;
    }

    static DataUrl()
    {
      DataUrl.SupportedExtenstions = new Dictionary<string, string>();
      // Requires the literal prefix "data:image/" and a comma. For "data:image/png;base64,iVBO"
      // the type group holds "png;base64" and the data group holds "iVBO".
      DataUrl.DataUrlDataRegEx = new Regex("data:image/(?<type>.+?),(?<data>.+)", RegexOptions.Compiled);
      DataUrl.SupportedExtenstions.Add(".png", "image/png");
      DataUrl.SupportedExtenstions.Add(".jpeg", "image/jpeg");
    }

    public DataUrl(string name, string dataUrl)
    {
      if (string.IsNullOrEmpty(dataUrl))
        throw new ArgumentException("Data url is empty");
      this.name = name;
      this.data = dataUrl;
    }

    public DataUrl()
    {
    }

    public override string ToString()
    {
      return this.name + ":[" + this.data + "]";
    }

    public Stream OpenStream()
    {
      return new MemoryStream(this.ExtractContent());
    }

    /// <summary>
    /// Checks only for non-empty text starting with "data:". ExtractContent additionally needs the
    /// "data:image/" form and a comma before it can decode.
    /// </summary>
    public bool IsSupported()
    {
      return !string.IsNullOrEmpty(this.data) && this.data.StartsWith("data:");
    }

    public static DataUrl FromFile(string fileName)
    {
      StringBuilder stringBuilder = new StringBuilder();
      // For "logo.PNG" holding the bytes 1, 2, 3 this yields "data:image/png;base64,AQID", named
      // "logo". The extension is lower-cased before lookup, so ".PNG" matches.
      stringBuilder.Append("data:").Append(DataUrl.GetMimeMapping(fileName)).Append(";base64,").Append(Convert.ToBase64String(File.ReadAllBytes(fileName)));
      return new DataUrl(Path.GetFileNameWithoutExtension(fileName), stringBuilder.ToString());
    }

    private static string GetMimeMapping(string fileName)
    {
      string extension = Path.GetExtension(fileName);
      // Path.GetExtension returns an empty string for a name without a dot, and that case throws
      // here.
      if (string.IsNullOrEmpty(extension))
        throw new ArgumentException("Unknown file type");
      string key = extension.ToLowerInvariant();
      if (!DataUrl.SupportedExtenstions.ContainsKey(key))
        throw new ArgumentException("Unsupported file type:" + key);
      return DataUrl.SupportedExtenstions[key];
    }

    private byte[] ExtractContent()
    {
      if (string.IsNullOrEmpty(this.data))
        throw new ArgumentException("Data url is empty");
      Match match = DataUrl.DataUrlDataRegEx.Match(this.data);
      if (!match.Success)
        throw new ArgumentException("Imvalid data url:" + this.name);
      // Convert.FromBase64String throws FormatException when the text after the comma is not valid
      // base64.
      return Convert.FromBase64String(match.Groups["data"].Value);
    }
  }
}
