/*
 * Holds the settings of a single model on a tray: resins, shore values, bounding and thickening
 * boxes, and the coating, hollow, scaling and pedestal flags. A model is a leaf, so adding or
 * removing children throws. Cloning starts from a blank ModelNode and runs the BaseNode and
 * TrayItemNode copy steps first. It then copies the fields declared here, including the contents
 * of the two ignore dictionaries keyed by resin type. IsShell is not stored; it is worked out from
 * the TrayItemNode ids.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using Common.Data.Enums;
using Common.Data.Helpers;
using Common.Shared;
using Common.Data.Helpers.Resins;

namespace Common.Data.Nodes
{
    [DataContract]
    public class ModelNode : TrayItemNode
    {
        #region Fields
        private BaseResin resin;
        private BaseResin shoreResin;
        private Vector3 boundingBox;
        private Vector3 thickeningBox;

        private BaseResin coatedResin;
        private double coatingThicknessInMM;
        private double hollowThicknessInMM;
        private bool isCoated;
        private eHollowType hollowType;
        private bool isScalable;
        private int shoreLevel;
        private bool isScaleDeterminant;
        /// <summary>
        /// Backs CanUseCoating, so the field and property names differ.
        /// </summary>
        private bool canBeCoated;
        private bool canUseHollow;
        private bool doPedestal;
        #endregion

        /// <summary />
        public ModelNode() : this((string) null) { }
        
        /// <summary />
        /// <param name="modelId">
        /// Node Id;
        /// Auto generated when NULL or WhiteSpace
        /// </param>
        public ModelNode(string modelId) : base(modelId, eNodeType.Model)
        {
            // Each model owns its own boxes, and CopyDataWithChildren fills them through
            // UpdateValues instead of replacing them.
            BoundingBox = new Vector3();
            ThickeningBox = new Vector3();

            // Both ignore dictionaries start with one empty list for every eResinType value. Any
            // enum key can then be read or appended to without a missing-key check, and the copy
            // loops below rely on this.
            IgnoreResinsDictionary = Enum.GetValues(typeof(eResinType)).Cast<eResinType>()
                                         .ToDictionary(x => x, y => new List<BaseResin>());

            IgnoreCoatedResinsDictionary = Enum.GetValues(typeof(eResinType)).Cast<eResinType>()
                                         .ToDictionary(x => x, y => new List<BaseResin>());
        }

        /// <summary>
        /// Has no DataMember, so data-contract serialization leaves it out, but cloning still
        /// copies it.
        /// </summary>
        public bool DoPedestal
        {
            get { return doPedestal; }
            set { SetProperty(ref doPedestal, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public BaseResin Resin
        {
            get { return resin; }
            set { SetProperty(ref resin, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public BaseResin ShoreResin
        {
            get { return shoreResin; }
            set { SetProperty(ref shoreResin, value); }
        }

        /// <inheritdoc />
        internal Dictionary<eResinType, List<BaseResin>> IgnoreResinsDictionary { get; set; }

        /// <inheritdoc />
        [DataMember]
        public IReadOnlyDictionary<eResinType, IEnumerable<BaseResin>> IgnoreResins
        {
            // Builds a new dictionary on every read, but the values are the same internal list
            // objects typed as IEnumerable. The setter discards its value, so only
            // IgnoreResinsDictionary changes the content.
            get { return IgnoreResinsDictionary.ToDictionary(x => x.Key, y => y.Value.AsEnumerable()); }
            protected set { }
        }

        /// <inheritdoc />
        [DataMember]
        public Vector3 BoundingBox 
        { 
            get { return boundingBox; } 
            set { SetProperty(ref boundingBox, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public Vector3 ThickeningBox 
        { 
            get { return thickeningBox; }
            set { SetProperty(ref thickeningBox, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public BaseResin CoatedResin
        {
            get { return coatedResin; }
            set { SetProperty(ref coatedResin, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public bool CanUseCoating
        {
            get { return canBeCoated; }
            set { SetProperty(ref canBeCoated, value); }
        }

        /// <inheritdoc />
        internal Dictionary<eResinType, List<BaseResin>> IgnoreCoatedResinsDictionary { get; set; }

        /// <inheritdoc />
        [DataMember]
        public IReadOnlyDictionary<eResinType, IEnumerable<BaseResin>> IgnoreCoatedResins
        {
            // Same as IgnoreResins: a fresh dictionary over the live lists, and the setter
            // discards its value.
            get { return IgnoreCoatedResinsDictionary.ToDictionary(x => x.Key, y => y.Value.AsEnumerable()); }
            protected set { }
        }

        /// <inheritdoc />
        [DataMember]
        public double CoatingThicknessInMM
        {
            get { return coatingThicknessInMM; }
            set { SetProperty(ref coatingThicknessInMM, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public double HollowThicknessInMM
        {
            get { return hollowThicknessInMM; }
            set { SetProperty(ref hollowThicknessInMM, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public bool IsCoated
        {
            get { return isCoated; }
            set { SetProperty(ref isCoated, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public eHollowType HollowType
        {
            get { return hollowType; }
            set { SetProperty(ref hollowType, value); }
        }

        [DataMember]
        public bool CanUseHollow
        {
            get { return canUseHollow; }
            set { SetProperty(ref canUseHollow, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public bool IsScalable
        {
            get { return isScalable; }
            set { SetProperty(ref isScalable, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public int ShoreLevel
        {
            get { return shoreLevel; }
            set { SetProperty(ref shoreLevel, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public bool IsShell
        {
            get
            {
                // A model placed straight on the tray has ParentId equal to TrayId and gives
                // false. A model whose ParentId is an assembly's Id gives true. If both ids are
                // null they compare equal, so the result is false.
                if (ParentId == TrayId)
                {
                    return false;
                }

                return true;
            }
            // The value is always derived, so anything assigned here is dropped.
            protected set {}
        }

        /// <inheritdoc />
        [DataMember]
        public bool IsScaleDeterminant
        {
            get { return isScaleDeterminant; }
            set { SetProperty(ref isScaleDeterminant, value); }
        }

        /// <inheritdoc />
        public override void ChildAdded(BaseNode baseNode) { }

        /// <inheritdoc />
        public override void ChildRemoved(BaseNode baseNode) { }

        /// <inheritdoc />
        protected override BaseNode CreateClonedInstance()
        {
            return new ModelNode();
        }
        
        /// <inheritdoc />
        internal override bool TryAddChild(BaseNode baseNode)
        {
            // Unlike AssemblyNode, which returns false for a refused child, a model throws on any
            // add or remove.
            throw new NotSupportedException("Model does not support children.");
        }

        /// <inheritdoc />
        internal override bool TryRemoveChild(BaseNode baseNode)
        {
            throw new NotSupportedException("Model does not support children.");
        }

        /// <inheritdoc />
        internal override bool CopyDataWithChildren(BaseNode baseNode, bool copyChildrenId)
        {
            // A target that is not a ModelNode gives false before anything is written.
            ModelNode modelNode = baseNode as ModelNode;
            if (modelNode == null)
            {
                return false;
            }

            // The model fields are written only after the base chain succeeds, so a false result
            // from it leaves them untouched on the target.
            if (!base.CopyDataWithChildren(modelNode, copyChildrenId))
            {
                return false;
            }

            modelNode.Resin = Resin;
            modelNode.ShoreResin = ShoreResin;
            modelNode.DoPedestal = DoPedestal;
            // The clone's existing boxes are updated with the source values, not replaced by the
            // source's boxes.
            modelNode.BoundingBox.UpdateValues(BoundingBox);
            modelNode.ThickeningBox.UpdateValues(ThickeningBox);
            modelNode.CoatedResin = CoatedResin;
            modelNode.CanUseCoating = CanUseCoating;
            modelNode.CoatingThicknessInMM = CoatingThicknessInMM;
            modelNode.HollowThicknessInMM = HollowThicknessInMM;
            modelNode.IsCoated = IsCoated;
            modelNode.HollowType = HollowType;
            modelNode.CanUseHollow = CanUseHollow;
            modelNode.IsScalable = IsScalable;
            modelNode.ShoreLevel = ShoreLevel;
            modelNode.IsScaleDeterminant = IsScaleDeterminant;

            // Appends the source entries after whatever the target lists already hold, so copying
            // twice into the same target repeats them.
            foreach(var ignoreResintsKeysCoating in modelNode.IgnoreCoatedResinsDictionary.Keys)
            {
                modelNode.IgnoreCoatedResinsDictionary[ignoreResintsKeysCoating].AddRange(IgnoreCoatedResinsDictionary[ignoreResintsKeysCoating]);
            }

            // These keys come from the coated dictionary. It holds the same eResinType keys as
            // IgnoreResinsDictionary because both are built from the full enum in the constructor.
            foreach (var ignoreResintsKeys in modelNode.IgnoreCoatedResinsDictionary.Keys)
            {
                modelNode.IgnoreResinsDictionary[ignoreResintsKeys].AddRange(IgnoreResinsDictionary[ignoreResintsKeys]);
            }

            return true;
        }
    }
}
