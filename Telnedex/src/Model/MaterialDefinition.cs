/*
 * Protocol-buffer message describing a material by id, type, color, display name, use and hex
 * color code as fields 1 to 6. Each property is backed by a nullable private field so that "never
 * set" differs from "set to the default value". Getters return 0, an empty string or the zero enum
 * value when a field is unset. The ShouldSerialize methods let protobuf-net write a field only
 * after it was assigned, and the Reset methods make it unset again.
 */
using System.Collections.Generic;
using System.ComponentModel;

using ProtoBuf;

namespace Telnedex.Model
{
    [ProtoContract]
    public class MaterialDefinition : IExtensible
    {
        private IExtension __pbn__extensionData;
        private int? __pbn__id;
        private string __pbn__materialType;
        private string __pbn__color;
        private string __pbn__displayName;
        private MaterialUse? __pbn__use;
        private string __pbn__colorHexCode;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1)]
        public int id
        {
            get { return __pbn__id.GetValueOrDefault(); }
            set { __pbn__id = value; }
        }
        /// <summary>
        /// protobuf-net finds ShouldSerialize{name} by naming convention. Assigning 0 still makes
        /// id serialize; only Resetid removes it from the output.
        /// </summary>
        public bool ShouldSerializeid() { return __pbn__id.HasValue; }
        public void Resetid() { __pbn__id = null; }

        [ProtoMember(2), DefaultValue("")]
        public string materialType
        {
            // A null backing field means unset. Assigning an empty string reads the same, but
            // ShouldSerializematerialType then returns true and the empty value is written.
            get { return __pbn__materialType ?? ""; }
            set { __pbn__materialType = value; }
        }
        public bool ShouldSerializematerialType() { return __pbn__materialType != null; }
        public void ResetmaterialType() { __pbn__materialType = null; }

        [ProtoMember(3), DefaultValue("")]
        public string color
        {
            get { return __pbn__color ?? ""; }
            set { __pbn__color = value; }
        }
        public bool ShouldSerializecolor() { return __pbn__color != null; }
        public void Resetcolor() { __pbn__color = null; }

        [ProtoMember(4), DefaultValue("")]
        public string displayName
        {
            get { return __pbn__displayName ?? ""; }
            set { __pbn__displayName = value; }
        }
        public bool ShouldSerializedisplayName() { return __pbn__displayName != null; }
        public void ResetdisplayName() { __pbn__displayName = null; }

        [ProtoMember(5), DefaultValue(MaterialUse.UNKNOWN_USE)]
        public MaterialUse use
        {
            // An unset use reads as the MaterialUse member whose value is zero, because
            // GetValueOrDefault supplies the enum's zero.
            get { return __pbn__use.GetValueOrDefault(); }
            set { __pbn__use = value; }
        }
        public bool ShouldSerializeuse() { return __pbn__use.HasValue; }
        public void Resetuse() { __pbn__use = null; }

        [ProtoMember(6), DefaultValue("")]
        public string colorHexCode
        {
            get { return __pbn__colorHexCode ?? ""; }
            set { __pbn__colorHexCode = value; }
        }
        public bool ShouldSerializecolorHexCode() { return __pbn__colorHexCode != null; }
        public void ResetcolorHexCode() { __pbn__colorHexCode = null; }
    }
}
