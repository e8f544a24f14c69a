/*
 * A protobuf-net request that describes a purge part to generate: the printer type, tray, part and
 * support descriptions, a height and an output file name. The printer type, height and file name
 * use nullable backing fields, so only assigned values are sent and defaults are given on read.
 * The three nested info members are plain properties that hold whatever was assigned.
 */
using System.ComponentModel;

namespace Telnedex.Model
{
    [global::ProtoBuf.ProtoContract(Name=@"GeneratePurgePartRepresentation_Request")]
    public class GeneratePurgePartRepresentationRequest : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Unset reads as bst1230. Through the getter, a request that never sets a printer type
        /// looks the same as one that chose bst1230 explicitly; only ShouldSerializeprinterType
        /// differs.
        /// </summary>
        private PrinterType? __pbn__printerType;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"printerType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(PrinterType.bst1230)]
        public PrinterType printerType
        {
            get => __pbn__printerType ?? PrinterType.bst1230;
            set => __pbn__printerType = value;
        }
        public bool ShouldSerializeprinterType() => __pbn__printerType != null;
        public void ResetprinterType() => __pbn__printerType = null;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"trayInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public GenerateCmbTrayInfo trayInfo { get; set; }

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"partInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public GenerateCmbPartInfo partInfo { get; set; }

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"supportInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public GenerateCmbSupportInfo supportInfo { get; set; }

        /// <summary>
        /// Unset reads as 0.0 through default. A caller that needs to know whether a height was
        /// supplied must check ShouldSerializeheight.
        /// </summary>
        private double? __pbn__height;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"height", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public double height
        {
            get => __pbn__height ?? default;
            set => __pbn__height = value;
        }
        public bool ShouldSerializeheight() => __pbn__height != null;
        public void Resetheight() => __pbn__height = null;

        /// <summary>
        /// An empty string comes back when no name was set. Assigning null unsets the field again.
        /// </summary>
        private string __pbn__outputFilename;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"outputFilename", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string outputFilename
        {
            get => __pbn__outputFilename ?? "";
            set => __pbn__outputFilename = value;
        }
        public bool ShouldSerializeoutputFilename() => __pbn__outputFilename != null;
        public void ResetoutputFilename() => __pbn__outputFilename = null;

    }
}
