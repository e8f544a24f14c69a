/*
 * Keeps a tray as the root of a node tree: direct children live in the base node's children, and
 * every tray item is also indexed by id in FlatChildrenDictionary. The add and remove methods keep
 * that index current, together with handlers hooked onto each tracked item's Children events.
 * Items must be added parents first, because a parent other than the tray is looked up in that
 * index. The tray also holds the resin catalogs (material, digital, support, RGBA, Shore levels),
 * exposed as read-only data-contract views over internal lists. These catalogs feed the per-model
 * coating and hollow restrictions, the ignore-resin lists rebuilt by UpdateRestrictions and the
 * aggregates that the GetAllIgnore methods build for a selection of items.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Common.Data.Helpers;
using Common.Data.Helpers.Resins;
using Common.Data.Models;
using Common.LoggerWrapper;
using Common.Shared;
using Common.Data.Enums;

namespace Common.Data.Nodes
{
    /// <summary>
    /// Tray node, that contains other TrayItemNodes
    /// </summary>
    [DataContract]
    [KnownType(typeof(ConcurrentDictionaryExtension<string, TrayItemNode>))]
    public class TrayNode : BaseNode
    {
        #region Fields

        private eScaleValues scaleValues;
        private bool isColorPickerEnabled;
        private int printMode;
        private string stlPath;
        private double x;
        private double y;
        private double z;
        private bool isTraySupportShore;
        private bool isTraySupportOpacity;
        private int machineType;
        private string fileId;

        #endregion
        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="TrayNode"/> class.
        /// </summary>
        public TrayNode() : this(null)
        {
        }

        /// <summary>
        /// Passes the id and the Tray node type to the base, then creates every catalog and the
        /// flat index, so their getters are non-null until DisposeIt sets them to null. The
        /// parameterless constructor chains here with a null id.
        /// </summary>
        public TrayNode(string trayId) : base(trayId, eNodeType.Tray)
        {
            ResinList = new ConcurrentList<MaterialResin>();
            DigitalResinList = new DigitalMaterialResinList();
            ShoreALevelsList = new ConcurrentList<ShoreALevel>();
            SupportList = new ConcurrentList<SupportResin>();
            RGBAResinsList = new ConcurrentList<RGBAResin>();
            FlatChildrenDictionary = new ConcurrentDictionaryExtension<string, TrayItemNode>();
        }

        #endregion
        #region Properties

		/// <summary>
		/// Gets the <see cref="BaseNode"/> children.
		/// </summary>
		/// <value>
		/// The children.
		/// </value>
		public IEnumerable<BaseNode> Children
        {
            // Returns only the base node's direct children; nested items are reachable through
            // FlatChildren.
            get { return ChildrenList; }
        }

        /// <summary>
        /// Gets/ sets the scale values
        /// </summary>
        [DataMember]
        public eScaleValues ScaleValues
        {
            get { return scaleValues; }
            set { SetProperty(ref scaleValues, value); }
        }

        /// <summary>
        /// The getter exposes the internal list. The setter is kept but discards its value, so any
        /// assignment, deserialization included, leaves ResinList untouched.
        /// </summary>
        [DataMember]
        public IEnumerable<MaterialResin> Resins
        {
            get { return ResinList; }
            protected set { }
        }

        /// <summary>
        /// Each element is a combination; code that needs the individual digital resins flattens
        /// them through the combinations' DigitalResins.
        /// </summary>
        [DataMember]
        public IEnumerable<DigitalMaterialResinCombination> DigitalResins
        {
            get { return DigitalResinList; }
            protected set { }
        }

        [DataMember]
        public IEnumerable<ShoreALevel> ShoreALevels
        {
            get { return ShoreALevelsList; }
            protected set { }
        }

        [DataMember]
        public IEnumerable<SupportResin> Supports
        {
            get { return SupportList; }
            protected set { }
        }

        /// <summary>
        /// Read-only view of the internal id string. As with the other empty setters, an assigned
        /// value is discarded.
        /// </summary>
        [DataMember]
        public string ColorPickerTransformationUniqueId
        {
            get { return ColorPickerTransformationUniqueIdString; }
            protected set { }
        }

        [DataMember]
        public string TransparencyTransformationUniqueId
        {
            get { return TransparencyTransformationUniqueIdString; }
            protected set { }
        }

        [DataMember]
        public IEnumerable<RGBAResin> RGBAResins
        {
            get { return RGBAResinsList; }
            protected set { }
        }

        /// <summary>
        /// Gets/ sets whether the color picker is enabled
        /// </summary>
        [DataMember]
        public bool IsColorPickerEnabled
        {
            get { return isColorPickerEnabled; }
            set { SetProperty(ref isColorPickerEnabled, value); }
        }

        [DataMember]
        public IReadOnlyDictionary<string, TrayItemNode> FlatChildren
        {
            get { return FlatChildrenDictionary; }
            protected set { }
        }

        /// <summary>
        /// Print mode
        /// </summary>
        [DataMember]
        public int PrintMode
        {
            get { return printMode; }
            // Only code in this assembly can change the print mode. Outside callers can only read
            // it.
            internal set { SetProperty(ref printMode, value); }
        }

        /// <summary>
        /// Stl path
        /// </summary>
        [DataMember]
        public string StlPath
        {
            get { return stlPath; }
            set { SetProperty(ref stlPath, value); }
        }

        /// <summary>
        /// X
        /// </summary>
        [DataMember]
        public double X
        {
            get { return x; }
            set { SetProperty(ref x, value); }
        }

        /// <summary>
        /// Y
        /// </summary>
        [DataMember]
        public double Y
        {
            get { return y; }
            set { SetProperty(ref y, value); }
        }

        /// <summary>
        /// Z
        /// </summary>
        [DataMember]
        public double Z
        {
            get { return z; }
            set { SetProperty(ref z, value); }
        }

        /// <summary>
        /// Gets the material resin used by this tray
        /// </summary>
        [DataMember]
        public BaseResin DefaultResin
        {
            get 
            {
                // Recomputed on every read from the material resins and all digital resins. The
                // null-conditional turns a missing digital list into a null sequence, which
                // CalculateDefaultResin skips.
                return CalculateDefaultResin(new List<IEnumerable<BaseResin>>() {Resins, DigitalResinList?.AllDigitalResin()});
            }
            protected set { }
        }

        /// <summary>
        /// Gets/sets if the Tray supports a Shore feature
        /// </summary>
        [DataMember]
        public bool IsTraySupportShore
        {
            get { return isTraySupportShore; }
            set { SetProperty(ref isTraySupportShore, value); }
        }

        /// <summary>
        /// Gets/sets the machine type
        /// </summary>
        [DataMember]
        public int MachineType
        {
            get { return machineType; }
            // Unlike the other setters, this assigns the field directly instead of going through
            // SetProperty.
            set { machineType = value; }
        }

        /// <summary>
        /// Gets/sets if the Tray supports a Opacity feature
        /// </summary>
        [DataMember]
        public bool IsTraySupportOpacity
        {
            get { return isTraySupportOpacity; }
            set { SetProperty(ref isTraySupportOpacity, value); }
        }

        /// <summary>
        /// Gets/sets the original file id.
        /// </summary>
        [DataMember]
        public string FileId
        {
            get { return fileId; }
            set { SetProperty(ref fileId, value); }
        }

        /// <summary>
        /// Indicates the type of file loaded as given in the Enum
        /// </summary>
        public eFileTrayType FileNameType
        {
            get
            {
                // FileName comes from the base node; a null, empty or blank name gives None.
                if (string.IsNullOrWhiteSpace(FileName))
                {
                    return eFileTrayType.None;
                }

                // Path.GetExtension keeps only the last extension, so "part.v2.STL" yields ".STL",
                // and the resulting text is "stl".
                var extension = Path.GetExtension(FileName).Replace(".", string.Empty).ToLower();
                if (string.IsNullOrWhiteSpace(extension))
                {
                    return eFileTrayType.None;
                }

                // With a string argument, Enum.IsDefined compares member names case-sensitively
                // and does not accept numeric text. So after lower-casing, only a member whose
                // name is lowercase can match, and any other extension gives None.
                if (!Enum.IsDefined(typeof(eFileTrayType), extension))
                {
                    return eFileTrayType.None;
                }

                return (eFileTrayType)Enum.Parse(typeof(eFileTrayType), extension);
            }
            protected set { }
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Mutable backing stores for the public read-only views. Code with internal access edits
        /// these directly.
        /// </summary>
        internal ConcurrentList<MaterialResin> ResinList { get; set; }
        internal DigitalMaterialResinList DigitalResinList { get; set; }
        internal ConcurrentList<SupportResin> SupportList { get; set; }
        internal ConcurrentList<RGBAResin> RGBAResinsList { get; set; }
        internal ConcurrentDictionaryExtension<string, TrayItemNode> FlatChildrenDictionary { get; set; }
        internal ConcurrentList<ShoreALevel> ShoreALevelsList { get; set; }
        internal string ColorPickerTransformationUniqueIdString { get; set; }
        internal string TextureTransformationUniqueIdString { get; set; }
        internal string TransparencyTransformationUniqueIdString { get; set; }

        #endregion
        #region Events

        /// <summary>
        /// Occurs when [resins changed].
        /// </summary>
        public event ResinsChangedEventHandler ResinsChanged;

        #endregion
        #region Public methods
        
        /// <summary>
        /// Called when a child has been added to children collection.
        /// </summary>
        /// <param name="baseNode">The base node.</param>
        public override void ChildAdded(BaseNode baseNode)
        {
        }

        /// <summary>
        /// Called when a child has been removed from children collection.
        /// </summary>
        /// <param name="baseNode">The base node.</param>
        public override void ChildRemoved(BaseNode baseNode)
        {
        }

        /// <inheritdoc />
        protected override BaseNode CreateClonedInstance()
        {
            // Supplies a blank TrayNode with a null id as the target for the base cloning logic.
            return new TrayNode();
        }

        /// <summary>
        /// Gets the digital base resins by digital material id
        /// </summary>
        /// <exception cref="Exception">Ignored and logged.</exception>
        public IEnumerable<MaterialResin> GetDigitalMaterialBaseResinsById(int digitalMaterialNameId)
        {
            // Resolves the digital material by id, then uses the list's indexer to get that
            // material's base resins. Any exception is logged at Debug level and turns into null,
            // so callers must handle null.
            try
            {
                var digitalMaterial = DigitalResinList.GetDigitalMaterialById(digitalMaterialNameId);
                return DigitalResinList[digitalMaterial];
            }
            catch (Exception ex)
            {
                Logger.Instance.Debug("Could not get digital material base resins by Id", ex);
                return null;
            }
        }

        /// <summary>
        /// Gets the digital material by name
        /// </summary>
        /// <exception cref="Exception">Ignored and logged.</exception>
        public DigitalMaterialResin GetDigitalMaterialByName(string digitalMaterialName)
        {
            // Lookup failures are logged at Debug level with the requested name and return null
            // instead of throwing.
            try
            {
                return this.DigitalResinList.GetDigitalMaterialByName(digitalMaterialName);
            }
            catch (Exception ex)
            {
                Logger.Instance.Debug("Could not get digital material by name, materialName: " + digitalMaterialName, ex);
                return null;
            }
        }

        /// <summary>
        /// Builds a map of ignored resins per resin type for a selection. Each assembly contributes
        /// the lists of its direct model children, and each selected model contributes its own
        /// lists. A model whose parent assembly is also selected is skipped, so it is not counted
        /// twice. For a selection of assembly A and its child m1, m1's lists come in only once,
        /// through A.
        /// </summary>
        public IReadOnlyDictionary<eResinType, IEnumerable<BaseResin>> GetAllIgnoreResinsByItems(IEnumerable<TrayItemNode> items)
        {
            // Precondition: every item must belong to this tray; one foreign item throws before
            // anything is built.
            if (items.Any(x => x.TrayId != Id))
            {
                throw new Exception("Can deal only with items that owns by this tray.");
            }

            // Every eResinType value gets an empty list, so the result has a key for each type.
            // Only Material and DigitalMaterial are filled below. Duplicates across models are
            // kept, not merged.
            var resultDictionary = Enum.GetValues(typeof(eResinType)).Cast<eResinType>()
                .ToDictionary(x => x, y => new List<BaseResin>());
            var assemblies = items.OfType<AssemblyNode>().ToList();
            var assembliesIds = assemblies.Select(x => x.Id).ToList();
            var models = items.Where(x => !assembliesIds.Contains(x.ParentId)).OfType<ModelNode>().ToList();
            resultDictionary[eResinType.Material].AddRange(assemblies.SelectMany(x => x.Children.OfType<ModelNode>())
                    .SelectMany(x => x.IgnoreResins[eResinType.Material]));
            resultDictionary[eResinType.DigitalMaterial].AddRange(assemblies.SelectMany(x => x.Children.OfType<ModelNode>())
                .SelectMany(x => x.IgnoreResins[eResinType.DigitalMaterial]));
            resultDictionary[eResinType.Material].AddRange(models.SelectMany(x => x.IgnoreResins[eResinType.Material]));
            resultDictionary[eResinType.DigitalMaterial].AddRange(models.SelectMany(x => x.IgnoreResins[eResinType.DigitalMaterial]));

            // Wraps each list as an IEnumerable, so callers receive read-only sequences.
            return resultDictionary.ToDictionary(x => x.Key, y => y.Value.AsEnumerable());
        }

        /// <summary>
        /// Works like GetAllIgnoreResinsByItems but with the coated-ignore lists. Selected shell
        /// models are grouped by their parent, and each group is resolved against that parent's
        /// full set of model children.
        /// </summary>
        public IReadOnlyDictionary<eResinType, IEnumerable<BaseResin>> GetAllIgnoreCoatedResinsByItems(IEnumerable<TrayItemNode> items)
        {
            if (items.Any(x => x.TrayId != Id))
            {
                throw new Exception("Can deal only with items that owns by this tray.");
            }

            var resultDictionary = Enum.GetValues(typeof(eResinType)).Cast<eResinType>()
                .ToDictionary(x => x, y => new List<BaseResin>());
            var assemblies = items.OfType<AssemblyNode>().ToList();
            var assembliesIds = assemblies.Select(x => x.Id).ToList();
            var models = items.Where(x => !assembliesIds.Contains(x.ParentId)).OfType<ModelNode>().ToList();
            // Shells are removed from the direct contributions and handled per parent in the loop
            // below.
            var allShells = models.Where(x => x.IsShell).ToList();
            var shellsByParent = allShells.GroupBy(x => x.ParentId).ToDictionary(x => x.Key, y => y);
            var modelsWithoutShell = models.Except(allShells).ToList();
            resultDictionary[eResinType.Material].AddRange(assemblies.SelectMany(x => x.Children.OfType<ModelNode>())
                .SelectMany(x => x.IgnoreCoatedResins[eResinType.Material]));
            resultDictionary[eResinType.DigitalMaterial].AddRange(assemblies.SelectMany(x => x.Children.OfType<ModelNode>())
                .SelectMany(x => x.IgnoreCoatedResins[eResinType.DigitalMaterial]));
            resultDictionary[eResinType.Material].AddRange(modelsWithoutShell.SelectMany(x => x.IgnoreCoatedResins[eResinType.Material]));
            resultDictionary[eResinType.DigitalMaterial].AddRange(modelsWithoutShell.SelectMany(x => x.IgnoreCoatedResins[eResinType.DigitalMaterial]));
            // Both sequences are lazy. dmCoatedResins flattens every digital combination into its
            // individual digital resins.
            IEnumerable<MaterialResin> coatedResins = Resins;
            IEnumerable<DigitalMaterialResin> dmCoatedResins = DigitalResins.SelectMany(x => x.DigitalResins);
            foreach (var shellModels in shellsByParent)
            {
                // Assumes the shell's parent id is in FlatChildren and is an AssemblyNode;
                // otherwise the lookup throws or the cast yields null.
                var shell = FlatChildren[shellModels.Key] as AssemblyNode;
                var childrenModels = shell.Children.OfType<ModelNode>().ToList();
                var childrenModelsCoated = childrenModels.Where(x => x.IsCoated).ToList();
                // Selecting every model child, or as many models as the parent has coated
                // children, takes all children's coated-ignore lists. For a parent with 3
                // children, 1 coated and 2 selected, the counts are 3 and 1 against 2, so the else
                // branch runs.
                if (childrenModels.Count == shellModels.Value.Count() ||
                    childrenModelsCoated.Count == shellModels.Value.Count())
                {
                   resultDictionary[eResinType.Material]
                       .AddRange(childrenModels.SelectMany(x => x.IgnoreCoatedResins[eResinType.Material]));
                    resultDictionary[eResinType.DigitalMaterial]
                        .AddRange(childrenModels.SelectMany(x => x.IgnoreCoatedResins[eResinType.DigitalMaterial]));
                }
                else
                {
                    // In the partial case, everything in the tray catalogs except the first coated
                    // child's CoatedResin is ignored. Yield wraps that resin as a one-item
                    // sequence for Except. With no coated child, nothing is added.
                    var coatedModel = childrenModels.FirstOrDefault(x => x.IsCoated);
                    if (coatedModel != null)
                    {
                        resultDictionary[eResinType.Material].AddRange(
                            coatedResins.Except(coatedModel.CoatedResin.Yield()));
                        resultDictionary[eResinType.DigitalMaterial].AddRange(
                            dmCoatedResins.Except(coatedModel.CoatedResin.Yield()));
                    }
                }
            }

            return resultDictionary.ToDictionary(x => x.Key, y => y.Value.AsEnumerable());
        }

        protected override void DisposeIt()
        {
            // The base is disposed first. Then each collection is cleared and set to null, so the
            // collection getters return null afterwards.
            base.DisposeIt();

            if (ResinList != null)
            {
                ResinList.Clear();
                // Raised after Clear but before the list is set to null, so handlers that read
                // Resins see an empty sequence rather than null.
                RaiseResinsChanged();
                ResinList = null;
            }

            if (SupportList != null)
            {
                SupportList.Clear();
                SupportList = null;
            }

            if (DigitalResinList != null)
            {
                DigitalResinList.Clear();
                DigitalResinList = null;
            }

            if (RGBAResinsList != null)
            {
                RGBAResinsList.Clear();
                RGBAResinsList = null;
            }

            if (FlatChildrenDictionary != null)
            {
                FlatChildrenDictionary.Clear();
                FlatChildrenDictionary = null;
            }

            if (ShoreALevelsList != null)
            {
                ShoreALevelsList.Clear();
                ShoreALevelsList = null;
            }
        }

        #endregion
        #region Internal methods

        internal override bool TryAddChild(BaseNode baseNode)
        {
            // Only tray items can join a tray; any other node type is rejected with false.
            if (!(baseNode is TrayItemNode))
            {
                return false;
            }

            // Adds the item to its parent as well as to the flat index.
            return this.TryAddChild(baseNode as TrayItemNode, true);
        }

        /// <summary>
        /// Public-to-assembly variant that always assigns a new Order.
        /// </summary>
        internal bool TryAddChild(TrayItemNode itemNode, bool addToParentNode)
        {
            return this.TryAddChild(itemNode, addToParentNode, true);
        }

        internal override bool TryRemoveChild(BaseNode baseNode)
        {
            if (!(baseNode is TrayItemNode))
            {
                return false;
            }

            return this.TryRemoveChild(baseNode as TrayItemNode, true);
        }

        /// <summary>
        /// Detaches an item. When deleteFromParent is set, it is removed from the tray's direct
        /// children or from its indexed parent. The item's own key is always dropped from the flat
        /// index, and its Children handlers are always unhooked. A failed parent removal is then
        /// rethrown and logged, and false is returned.
        /// </summary>
        internal bool TryRemoveChild(TrayItemNode itemNode, bool deleteFromParent)
        {
            bool result = true;
            try
            {
                if (deleteFromParent)
                {
                    if (itemNode.ParentId == this.Id)
                    {
                        result = base.TryRemoveChild(itemNode);
                    }
                    else
                    {
                        // A parent id that is not in the flat index throws here; the catch turns
                        // that into false.
                        result = this.FlatChildrenDictionary[itemNode.ParentId].TryRemoveChild(itemNode);
                    }
                }

                TrayItemNode trash;
                // Only the item's own key is removed; entries for its descendants are not touched
                // here.
                this.FlatChildrenDictionary.TryRemove(itemNode.Id, out trash);

                itemNode.Children.ItemAdded -= this.AddedChildToChild;
                itemNode.Children.ItemRemoved -= this.RemovedChildFromChild;

                if (!result)
                {
                    // Thrown after the cleanup above, so the index and the handlers are updated
                    // even when the parent removal failed.
                    throw new Exception("Could not remove the right item.");
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Fatal("Failed to remove child:", ex);
                result = false;
            }

            return result;
        }

        internal void RaiseResinsChanged()
        {
            // Does nothing when nobody has subscribed. The event carries no arguments.
            var handler = this.ResinsChanged;
            if (handler != null)
            {
                this.ResinsChanged();
            }
        }

        /// <summary>
        /// Gets the base resins from material names.
        /// </summary>
        public IEnumerable<string> GetBaseResinsFromMaterialNames(List<string> materialNames)
        {
            // Expands a list of names into base resin names. A digital material name is replaced
            // by the names of its base resins, and any other name is kept as it is. With names [D,
            // R], where D is made of R and S, the result is {R, S}. The HashSet removes duplicates
            // and does not preserve order.
            HashSet<string> resinNames = new HashSet<string>();

            foreach (var materialName in materialNames)
            {
                try
                {
                    var dm = this.DigitalResinList.GetDigitalMaterialByName(materialName);
                    this.DigitalResinList[dm].ForEach(m => resinNames.Add(m.Name));
                }
                catch (Exception)
                {
                    resinNames.Add(materialName);
                }
            }

            return resinNames;
        }

        #endregion
        #region Restrictions Methods

        /// <summary>
        /// Recomputes coating and hollow eligibility and the ignore-resin lists for an item or for
        /// the sibling group it belongs to. A null item, or one from another tray, is ignored.
        /// </summary>
        internal void UpdateRestrictions(TrayItemNode trayItemNode)
        {
            if (trayItemNode == null || Id != trayItemNode.TrayId)
            {
                return;
            }

            // A model can take coating only when it is not hollowed (HollowType is Unchecked) and
            // either has no resin yet or has a resin that can be coated.
            Func<ModelNode, bool> canUseCoating = model =>
            {
                if (model == null) { return false; }
                if (model.HollowType != eHollowType.Unchecked) { return false; }
                if (model.Resin == null) { return true; }
                if (!model.Resin.CanBeCoated) { return false; }

                return true;
            };

            // Hollowing is blocked by coating and by hollowing that the resin forces.
            Func<ModelNode, bool> canUseHollow = model =>
                model != null && !model.IsCoated && model.HollowType != eHollowType.ForcedByResin;

            // Keeps each ignore list free of duplicates.
            Action<List<BaseResin>, BaseResin> addToIgnoreList = (ignoreList, resin) =>
            {
                if (!ignoreList.Contains(resin)) ignoreList.Add(resin);
            };

            Action<List<BaseResin>, IEnumerable<BaseResin>> addRangeToIgnoreList =
                (ignoreList, resins) => resins.ForEach(x => addToIgnoreList(ignoreList, x));

            // Rebuilds one model's ignore lists from scratch. Every key of both dictionaries is
            // cleared first, so entries from an earlier state do not linger. Only the Material and
            // DigitalMaterial lists are then refilled. Material resins are ignored when they
            // cannot be assigned, cannot be printed or are for digital-material use only, and
            // digital resins when they cannot be assigned. A coated model also ignores uncoatable
            // resins, and its coated-ignore lists exclude resins that cannot serve as coating.
            Action<ModelNode> updateModeIgnoreResins = model =>
            {
                if (model != null)
                {
                    var materialResins = Resins;
                    var digitalMaterialResins = DigitalResins.SelectMany(x => x.DigitalResins);
                    foreach (var pair in model.IgnoreResinsDictionary)
                    {
                        pair.Value.Clear();
                    }

                    foreach (var pair in model.IgnoreCoatedResinsDictionary)
                    {
                        pair.Value.Clear();
                    }

                    addRangeToIgnoreList(model.IgnoreResinsDictionary[eResinType.Material],
                        materialResins.Where(x => !x.CanAssignToModel || !x.IsPrintable || x.UseInDmOnly));
                    addRangeToIgnoreList(model.IgnoreResinsDictionary[eResinType.DigitalMaterial],
                        digitalMaterialResins.Where(x => !x.CanAssignToModel));
                    if (model.IsCoated)
                    {
                        addRangeToIgnoreList(model.IgnoreResinsDictionary[eResinType.Material],
                            materialResins.Where(x => !x.CanBeCoated));
                        addRangeToIgnoreList(model.IgnoreResinsDictionary[eResinType.DigitalMaterial],
                            digitalMaterialResins.Where(x => !x.CanBeCoated));
                        addRangeToIgnoreList(model.IgnoreCoatedResinsDictionary[eResinType.Material],
                            materialResins.Where(x => !x.CanBeUsedAsCoating));
                        addRangeToIgnoreList(model.IgnoreCoatedResinsDictionary[eResinType.DigitalMaterial],
                            digitalMaterialResins.Where(x => !x.CanBeUsedAsCoating));
                    }
                }
            };

            // A model is updated itself. Any other item is treated as an assembly, and each of its
            // direct model children is updated.
            Action<TrayItemNode> updateParentIgnoreResins = itemNode =>
            {
                if (itemNode.Type == eNodeType.Model)
                {
                    updateModeIgnoreResins(itemNode as ModelNode);
                }
                else
                {
                    (itemNode as AssemblyNode).Children.OfType<ModelNode>().OfType<ModelNode>().ToList()
                        .ForEach(x => { updateModeIgnoreResins(x); });
                }
            };
            ModelNode callingModel = null;
            if (trayItemNode.Type == eNodeType.Model)
            {
                callingModel = trayItemNode as ModelNode;

                // Non-shell models are updated individually. Shell models are handled below
                // through their parent assembly.
                if (callingModel != null && !callingModel.IsShell)
                {
                    callingModel.CanUseCoating = canUseCoating(callingModel);
                    callingModel.CanUseHollow = canUseHollow(callingModel);
                    updateParentIgnoreResins(callingModel);
                }
            }

            AssemblyNode parentModel = null;
            // An assembly is handled as the parent itself. A shell model is resolved to its parent
            // through the flat index.
            if (trayItemNode.Type == eNodeType.Assembly || callingModel.IsShell)
            {
                if (callingModel != null)
                {
                    parentModel = FlatChildren[callingModel.ParentId] as AssemblyNode;
                }
                else
                {
                    parentModel = trayItemNode as AssemblyNode;
                }
            }

            // Coating is all or nothing across siblings: one child failing canUseCoating sets it
            // false for all of them. With three children, one of them hollowed, all three get
            // CanUseCoating false. Hollowing is then decided per child, and every child's ignore
            // lists are rebuilt.
            if (parentModel != null && !parentModel.Children.IsNullOrEmpty())
            {
                var models = parentModel.Children.OfType<ModelNode>().ToList();
                if (models.Any(x => !canUseCoating(x)))
                {
                    models.ForEach(x => { x.CanUseCoating = false; });
                }
                else
                {
                    models.ForEach(x => { x.CanUseCoating = true; });
                }

                models.ForEach(x => { x.CanUseHollow = canUseHollow(x); });
                updateParentIgnoreResins(parentModel);
            }
        }

        /// <summary>
        /// Removes feature values that the tray does not support and always returns true. Without
        /// opacity support, it resets Alpha to RGBAColor.DefaultAlpha on both colors of every
        /// model's RGBA resin. Without Shore support, every model's ShoreLevel is set to 0.
        /// </summary>
        private bool UpdateTrayModelsShoreAndOpacity()
        {
            if (!IsTraySupportOpacity)
            {
                var models = FlatChildren.Values.OfType<ModelNode>().ToList();
                foreach (var model in models)
                {
                    var rgbaResin = model?.Resin as RGBAResin;
                    if (rgbaResin != null)
                    {
                        var actualResinColor = rgbaResin.ActualResinColor;
                        var resinColor = rgbaResin.ResinColor;
                        var newAlpha = RGBAColor.DefaultAlpha;
                        resinColor.Alpha = newAlpha;
                        actualResinColor.Alpha = newAlpha;
                    }
                }
            }

            if (!IsTraySupportShore)
            {
                FlatChildren.Values.OfType<ModelNode>().ForEach(x => { x.ShoreLevel = 0; });
            }

            return true;
        }
        #endregion
        #region Private methods

        /// <summary>
        /// Shared add path. A null item throws an ArgumentNullException, which the catch logs as
        /// Fatal, and the method returns false.
        /// </summary>
        private bool TryAddChild(TrayItemNode itemNode, bool addToParentNode, bool setOrder)
        {
            bool result = true;
            try
            {
                if (itemNode == null)
                {
                    throw new ArgumentNullException("itemNode");
                }

                if (addToParentNode)
                {
                    if (itemNode.ParentId == this.Id)
                    {
                        result = base.TryAddChild(itemNode);
                    }
                    else
                    {
                        // A parent other than the tray must already be in the flat index, which is
                        // why parents must be added before their children.
                        result = this.FlatChildrenDictionary[itemNode.ParentId].TryAddChild(itemNode);
                    }
                }

                if (result)
                {
                    if (setOrder)
                    {
                        // Order is taken before the item is indexed, so with 4 indexed items the
                        // new one gets 5.
                        itemNode.Order = this.FlatChildrenDictionary.Count + 1;
                    }

                    // If an id is already indexed, the existing entry is kept.
                    if (!this.FlatChildrenDictionary.ContainsKey(itemNode.Id))
                    {
                        this.FlatChildrenDictionary.TryAdd(itemNode.Id, itemNode);
                    }

                    // Unsubscribing before subscribing keeps re-adding an item from attaching its
                    // handlers twice.
                    itemNode.Children.ItemAdded -= this.AddedChildToChild;
                    itemNode.Children.ItemAdded += this.AddedChildToChild;

                    itemNode.Children.ItemRemoved -= this.RemovedChildFromChild;
                    itemNode.Children.ItemRemoved += this.RemovedChildFromChild;
                }
                else
                {
                    // Rolls back a failed parent insertion through the remove path. Its result is
                    // not checked, and this call still returns false.
                    this.TryRemoveChild(itemNode, true);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Fatal("Failed to add child:", ex);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Runs when a tracked item gains a child. It indexes the new node and assigns an Order
        /// only if it has none yet (0). It does not hook handlers onto the new node's own Children.
        /// </summary>
        private void AddedChildToChild(BaseNode itemAdded)
        {
            var trayItemNode = itemAdded as TrayItemNode;
            if (trayItemNode != null)
            {
                if (trayItemNode.Order == 0)
                {
                    trayItemNode.Order = this.FlatChildrenDictionary.Count + 1;
                }

                this.FlatChildrenDictionary.TryAdd(trayItemNode.Id, trayItemNode);
            }
        }

        /// <summary>
        /// Runs when a tracked item loses a child. It removes only that node's key from the flat
        /// index.
        /// </summary>
        private void RemovedChildFromChild(BaseNode itemRemoved)
        {
            var trayItemNode = itemRemoved as TrayItemNode;
            if (trayItemNode != null)
            {

                TrayItemNode trash;
                this.FlatChildrenDictionary.TryRemove(trayItemNode.Id, out trash);
            }
        }

        /// <summary>
        /// Chooses among the assignable resins of all the given sequences. Null sequences and null
        /// resins are skipped, and the highest ResinPrimary wins. OrderByDescending is stable, so
        /// on a tie the resin that comes first wins: material resins before digital ones. Returns
        /// null when nothing qualifies or the input is null or empty.
        /// </summary>
        private static BaseResin CalculateDefaultResin(IEnumerable<IEnumerable<BaseResin>> baseResins)
        {
            if (baseResins.IsNullOrEmpty())
            {
                return null;
            }

            return
                baseResins.Where(array => array != null)
                    .SelectMany(baseResin => baseResin)
                    .Where(baseResin => baseResin != null && baseResin.CanAssignToModel)
                    .OrderByDescending(baseResin => baseResin.ResinPrimary)
                    .FirstOrDefault();
        }

        /// <summary>
        /// Material resins are searched first, so an id shared with a digital material resolves to
        /// the material resin.
        /// </summary>
        private BaseResin FindResinById(int resinId)
        {
            BaseResin resin = null;
            resin = this.Resins.FirstOrDefault(x => x.Id == resinId);
            if (resin == null)
            {
                resin = this.DigitalResinList.GetDigitalMaterialById(resinId);
            }

            return resin;
        }
        #endregion
    }
}
