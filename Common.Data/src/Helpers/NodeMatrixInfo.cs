/*
 * Carries a node's transform over a data contract: an id, a jagged float matrix, and four vectors
 * (rotation, translation, size, scale), each paired with a flag marking whether it was updated.
 * The constructor gives every vector a new zero vector so none starts null, while Matrix starts
 * null.
 */
using System.Runtime.Serialization;

namespace Common.Data.Helpers
{
    [DataContract]
    public class NodeMatrixInfo
    {
        public NodeMatrixInfo()
        {
            Rotation = new Vector3();
            Translation = new Vector3();

            Size = new Vector3();
            Scale = new Vector3();
        }
        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public float[][] Matrix { get; set; }
        [DataMember]
        public bool IsRotationUpdated { get; set; }
        [DataMember]
        public Vector3 Rotation { get; set; }
        [DataMember]
        public bool IsTranslationUpdated { get; set; }
        [DataMember]
        public Vector3 Translation { get; set; }
        [DataMember]
        public bool IsSizeUpdated { get; set; }
        [DataMember]
        public Vector3 Size { get; set; }
        [DataMember]
        public bool IsScaleUpdated { get; set; }
        [DataMember]
        public Vector3 Scale { get; set; }
    }
}
