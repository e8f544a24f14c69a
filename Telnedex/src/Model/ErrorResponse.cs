/*
 * A protobuf-net error message carrying a code, a text message and a fatal-error type, each
 * optional on the wire. Every field uses a nullable backing field. The getter gives a default when
 * the field is unset, and the ShouldSerialize/Reset pair lets protobuf-net write only assigned
 * fields and lets callers clear them.
 */
using System.ComponentModel;

namespace Telnedex.Model
{
    [global::ProtoBuf.ProtoContract(Name = @"ErrorResponse")]
    public class ErrorResponse : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// An unset code reads as UNKNOWN_ERROR. Without ShouldSerializeerror_code, a receiver
        /// can't tell an explicit UNKNOWN_ERROR from a missing field.
        /// </summary>
        private ErrorCode? __pbn__error_code;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"error_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(ErrorCode.UNKNOWN_ERROR)]
        public ErrorCode error_code
        {
            get => __pbn__error_code ?? ErrorCode.UNKNOWN_ERROR;
            set => __pbn__error_code = value;
        }
        public bool ShouldSerializeerror_code() => __pbn__error_code != null;
        public void Reseterror_code() => __pbn__error_code = null;

        private string __pbn__error_message;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"error_message", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string error_message
        {
            get => __pbn__error_message ?? "";
            set => __pbn__error_message = value;
        }
        public bool ShouldSerializeerror_message() => __pbn__error_message != null;
        public void Reseterror_message() => __pbn__error_message = null;

        /// <summary>
        /// When unset, the getter reports OPERATION_CANCELLED. Check ShouldSerializefatal_type
        /// before treating that as a value the sender actually chose.
        /// </summary>
        private FatalErrorType? __pbn__fatal_type;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"fatal_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(FatalErrorType.OPERATION_CANCELLED)]
        public FatalErrorType fatal_type
        {
            get => __pbn__fatal_type ?? FatalErrorType.OPERATION_CANCELLED;
            set => __pbn__fatal_type = value;
        }
        public bool ShouldSerializefatal_type() => __pbn__fatal_type != null;
        public void Resetfatal_type() => __pbn__fatal_type = null;
    }
}
