/*
 * Adds the placement and transform state that assemblies and models share: tray and parent ids,
 * grid and coating options, lock and transparency flags, a matrix, and rotation, translation,
 * size, original size and scale vectors with a unit. Its part of the copy chain runs the BaseNode
 * step first. That step copies the base fields and clones the children, and this class then writes
 * its own fields. SetParentId is the hook the BaseNode step calls to point each cloned child at
 * its new parent.
 */
using System.Runtime.Serialization;
using Common.Data.Enums;
using Common.Data.Helpers;

namespace Common.Data.Nodes
{
    [DataContract]
    public abstract class TrayItemNode : BaseNode
    {
        #region Fields
        private string trayId;
        private string parentId;
        private eGridStyle gridStyle;
        private eCoatingFinish coatingFinish;

        private bool isRotationLocked;
        private bool isSeparable;

        private float[][] matrix;

        private Vector3 rotation;
        private Vector3 translation;
        private Vector3 size;
        private Vector3 originalSize;
        private Vector3 scale;
        private eScaleValues modelUnit;

        private bool isTransparencyEnabled;
        #endregion

        /// <summary />
        public TrayItemNode() : this(eNodeType.Tray) { }
        
        /// <summary />
        /// <param name="nodeType">Node type</param>
        public TrayItemNode(eNodeType nodeType) : this(null /*new id will be added*/, nodeType) { }
        
        /// <summary />
        /// <param name="id">
        /// Node Id;
        /// Auto generated when NULL or WhiteSpace
        /// </param>
        /// <param name="nodeType">Node type</param>
        public TrayItemNode(string id, eNodeType nodeType) : base(id, nodeType)
        {
            // Each node gets its own vectors, so the copy step can update them in place with
            // UpdateValues rather than reassigning the properties.
            Rotation = new Vector3();
            Translation = new Vector3();
            Size = new Vector3();
            OriginalSize = new Vector3();
            Scale = new Vector3();
        }

        /// <inheritdoc />
        [DataMember]
        public string TrayId
        {
            get { return trayId; }
            set { SetProperty(ref trayId, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public string ParentId
        {
            get { return parentId; }
            set { SetProperty(ref parentId, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public eGridStyle GridStyle
        {
            get { return gridStyle; }
            set { SetProperty(ref gridStyle, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public eCoatingFinish CoatingFinish
        {
            get { return coatingFinish; }
            set { SetProperty(ref coatingFinish, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public bool IsTransparencyEnabled
        {
            get { return isTransparencyEnabled; }
            set { SetProperty(ref isTransparencyEnabled, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public bool IsRotationLocked
        {
            get { return isRotationLocked; }
            set { SetProperty(ref isRotationLocked, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public bool IsSeparable
        {
            get { return isSeparable; }
            set { SetProperty(ref isSeparable, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public float[][] Matrix
        {
            get { return matrix; }
            set { SetProperty(ref matrix, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public Vector3 Rotation
        {
            get { return rotation; }
            set { SetProperty(ref rotation, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public Vector3 Translation
        {
            get { return translation; }
            set { SetProperty(ref translation, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public Vector3 Size
        {
            get { return size; }
            set { SetProperty(ref size, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public Vector3 OriginalSize
        {
            get { return originalSize; }
            set { SetProperty(ref originalSize, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public Vector3 Scale
        {
            get { return scale; }
            set { SetProperty(ref scale, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public eScaleValues ModelUnit
        {
            get { return modelUnit; }
            set { SetProperty(ref modelUnit, value); }
        }

        /// <inheritdoc />
        internal override bool CopyDataWithChildren(BaseNode baseNode, bool copyChildrenId)
        {
            // A target that is not a TrayItemNode gives false, so the base fields and children are
            // not copied.
            TrayItemNode trayItemNode = baseNode as TrayItemNode;
            if (trayItemNode == null)
            {
                return false;
            }

            if (!base.CopyDataWithChildren(trayItemNode, copyChildrenId))
            {
                return false;
            }

            trayItemNode.TrayId = TrayId;
            // The clone keeps the source's own ParentId, so a cloned node sits under the same
            // parent as its source. Each cloned child first gets its source child's ParentId in
            // its own copy step. The BaseNode loop then overwrites it with SetParentId, using the
            // new parent's Id.
            trayItemNode.ParentId = ParentId;
            trayItemNode.GridStyle = GridStyle;
            trayItemNode.CoatingFinish = CoatingFinish;
            trayItemNode.IsRotationLocked = IsRotationLocked;
            trayItemNode.IsSeparable = IsSeparable;
            trayItemNode.IsTransparencyEnabled = IsTransparencyEnabled;
            // The jagged array is assigned, not copied, so the clone and the source refer to the
            // same array object.
            trayItemNode.Matrix = Matrix;

            // Passes the source vectors to UpdateValues on the clone's existing vectors instead of
            // assigning the properties.
            trayItemNode.Rotation.UpdateValues(Rotation);
            trayItemNode.Translation.UpdateValues(Translation);
            trayItemNode.Size.UpdateValues(Size);
            trayItemNode.OriginalSize.UpdateValues(OriginalSize);
            trayItemNode.Scale.UpdateValues(Scale);

            trayItemNode.ModelUnit = ModelUnit;

            return true;
        }

        /// <inheritdoc />
        protected override void SetParentId(string parentId)
        {
            // Called by the BaseNode copy loop for each cloned child, with the new parent's Id.
            // This makes the child's ParentId differ from its TrayId when the parent is an
            // assembly, which ModelNode.IsShell reports as true.
            ParentId = parentId;
        }
    }
}
