/*
 * Describes one slicing request as a protobuf-net message. It carries a model file path, a printer
 * type, a session identifier, a z height, optional nested tray, part and support settings, and
 * three repeated lists. Scalar fields follow the nullable-backing-field pattern, so only assigned
 * values are written.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;

namespace Telnedex.Model
{
    [ProtoContract]
    public class GenerateSlicesRequestExt : IExtensible
    {
        private IExtension __pbn__extensionData;

        [ProtoMember(1)]
        [DefaultValue("")]
        public string stl_file_path
        {
            get { return this.__pbn__stl_file_path ?? ""; }
            set { this.__pbn__stl_file_path = value; }
        }
        public bool ShouldSerializestl_file_path() { return __pbn__stl_file_path != null; }
        public void Resetstl_file_path() { __pbn__stl_file_path = null; }
        private string __pbn__stl_file_path;

        /// <summary>
        /// When unset, the getter returns default(PrinterType), the enum member whose value is
        /// zero. ShouldSerializeprinter_type still tells an unset field apart from any assigned
        /// value.
        /// </summary>
        [ProtoMember(2)]
        [DefaultValue(PrinterType.bst1230)]
        public PrinterType printer_type
        {
            get { return __pbn__printer_type.GetValueOrDefault(); }
            set { __pbn__printer_type = value; }
        }
        public bool ShouldSerializeprinter_type() { return __pbn__printer_type != null; }
        public void Resetprinter_type() { __pbn__printer_type = null; }
        private PrinterType? __pbn__printer_type;

        [ProtoMember(3)]
        [DefaultValue("")]
        public string session_id
        {
            get { return this.__pbn__session_id ?? ""; }
            set { this.__pbn__session_id = value; }
        }
        public bool ShouldSerializesession_id() { return __pbn__session_id != null; }
        public void Resetsession_id() { __pbn__session_id = null; }
        private string __pbn__session_id;

        /// <summary>
        /// Nested message properties have no backing field or ShouldSerialize method. They are null
        /// until assigned or read from the stream, and protobuf-net writes nothing for a null one.
        /// </summary>
        [ProtoMember(4)] public GenerateCmbTrayInfo tray_info { get; set; }

        [ProtoMember(5)] public GenerateCmbPartInfo part_info { get; set; }

        [ProtoMember(6)] public GenerateCmbSupportInfo support_info { get; set; }

        /// <summary>
        /// The lists are get-only and start empty, so they are never null. protobuf-net adds
        /// decoded items to the existing list, and an empty list writes nothing.
        /// </summary>
        [ProtoMember(7)]
        public List<StabilizerInfo> wall_stabilizer_info { get; } = new List<StabilizerInfo>();

        [ProtoMember(8)]
        [DefaultValue(-1d)]
        public double slice_at_z
        {
            get { return __pbn__slice_at_z ?? -1.0; }
            set { __pbn__slice_at_z = value; }
        }
        public bool ShouldSerializeslice_at_z() { return __pbn__slice_at_z != null; }
        public void Resetslice_at_z() { __pbn__slice_at_z = null; }
        private double? __pbn__slice_at_z;

        [ProtoMember(9)]
        public List<AnchorPinInfo> anchor_pin_list { get; } = new List<AnchorPinInfo>();

        [ProtoMember(10)]
        public List<OperationType> operations_to_skip { get; } = new List<OperationType>();

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);
    }
}
