using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Common.Data.Enums;
using Common.LoggerWrapper;
using Common.Shared;

namespace Common.Data.Nodes
{
    /// <summary>
    /// Root of the node tree. Equality and hashing use Id only, so two nodes with the same Id
    /// compare equal even if every other field differs.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ConcurrentList<BaseNode>))]
    public abstract class BaseNode : IDisposable, IFlatItem
    {
        #region Fields
        private string id;
        private eNodeType type;
        private string name;
        private int order;
        private string fileName;
        private string clonedFromId;
        #endregion

        /// <summary />
        public BaseNode() : this(eNodeType.Tray) { }
        
        /// <summary />
        /// <param name="nodeType">Node type</param>
        public BaseNode(eNodeType nodeType) : this(null /*new id will be added*/, nodeType) { }
        
        /// <summary />
        /// <param name="id">
        /// Node Id;
        /// Auto generated when NULL or WhiteSpace
        /// </param>
        /// <param name="nodeType">Node type</param>
        public BaseNode(string id, eNodeType nodeType)
        {
            // An empty or whitespace id is replaced by a fresh GUID, so every node always ends up
            // with a non-blank Id.
            if (string.IsNullOrWhiteSpace(id))
            {
                Id = Guid.NewGuid().ToString();
            }
            else
            {
                Id = id;
            }

            Type = nodeType;

            // Set only by CloneIt on a fresh clone and cleared again by MapClonedIds; non-null
            // marks a node still waiting to be mapped.
            clonedFromId = null;

            ChildrenList = new ConcurrentList<BaseNode>();
        }

        /// <inheritdoc />
        [DataMember]
        public string Id
        {
            get { return id; }
            protected set { SetProperty(ref id, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public eNodeType Type
        {
            get { return type; }
            protected set { SetProperty(ref type, value); }
        }
        
        /// <inheritdoc />
        [DataMember]
        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public int Order
        {
            get { return order; }
            set { SetProperty(ref order, value); }
        }
        
        /// <inheritdoc />
        [DataMember]
        public string FileName
        {
            get { return fileName; }
            set { SetProperty(ref fileName, value); }
        }

        /// <inheritdoc />
        [DataMember]
        public IReadOnlyConcurrentList<BaseNode> Children
        {
            get { return ChildrenList; }
            // Setter copies the value into a new list so deserialization restores the children,
            // while the list is otherwise only changed through TryAddChild and TryRemoveChild.
            protected set
            {
                ChildrenList = new ConcurrentList<BaseNode>();
                if (value != null)
                {
                    foreach (var child in value)
                    {
                        ChildrenList.Add(child);
                    }
                }
            }
        }

        /// <inheritdoc />
        protected ConcurrentList<BaseNode> ChildrenList { get; set; }

        /// <inheritdoc />
        IEnumerable<IFlatItem> IFlatItem.Children
        {
            get { return Children; }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            DisposeIt();
        }
        
        /// <summary>
        /// Returns new instance of BaseNode containing same data as this BaseNode has
        /// </summary>
        /// <param name="throwOnError">If true throws exception on error</param>
        /// <returns>
        /// New instance of BaseNode containing same data as this BaseNode has
        /// </returns>
        public BaseNode Clone(bool throwOnError = false)
        {
            IReadOnlyDictionary<string, string> _;

            return Clone(out _, throwOnError);
        }

        /// <summary>
        /// Returns new instance of BaseNode containing same data as this BaseNode has;
        /// Returns map with assigned Ids between new and source BaseNodes
        /// </summary>
        /// <param name="nodesMapIds">Map with assigned Ids between new and source BaseNodes</param>
        /// <param name="throwOnError">If true throws exception on error</param>
        /// <returns>
        /// New instance of BaseNode containing same data as this BaseNode has;
        /// Map with assigned Ids between new and source BaseNodes
        /// </returns>
        public BaseNode Clone(out IReadOnlyDictionary<string, string> nodesMapIds, bool throwOnError = false)
        {
            BaseNode clonedBaseNode = null;

            try
            {
                // CloneIt returns null on failure, so the following MapClonedIds call throws; the
                // catch logs it and returns null, or rethrows when throwOnError is set.
                clonedBaseNode = CloneIt();
                nodesMapIds = clonedBaseNode.MapClonedIds();
            }
            catch (Exception exc)
            {
                Logger.Instance.Fatal("Could not copy node data:", exc);
                
                // On failure the map is null, not empty, so callers must check it before use.
                nodesMapIds = null;

                if (throwOnError)
                {
                    throw;
                }
            }

            return clonedBaseNode;
        }

        /// <inheritdoc />
        public bool CopyData(BaseNode baseNode)
        {
            // A plain copy gives cloned children new generated Ids; only CopyDataWithChildren with
            // true keeps the source child Ids.
            return CopyDataWithChildren(baseNode, false);
        }
        
        /// <inheritdoc />
        public virtual void ChildAdded(BaseNode baseNode) { }

        /// <inheritdoc />
        public virtual void ChildRemoved(BaseNode baseNode) { }

        /// <inheritdoc />
        public static bool operator ==(BaseNode baseNode, BaseNode otherBaseNode)
        {
            // Casts to object avoid recursing into this operator when testing for null.
            if ((object) baseNode == null && (object) otherBaseNode == null)
            {
                return true;
            }
            
            if ((object) baseNode == null || (object) otherBaseNode == null)
            {
                return false;
            }

            // Compares by Id, so a clone made with copyChildrenId true is equal to its source.
            return baseNode.Id == otherBaseNode.Id;
        }

        /// <inheritdoc />
        public static bool operator !=(BaseNode baseNode, BaseNode otherBaseNode)
        {
            return !(baseNode == otherBaseNode);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            var otherNode = obj as BaseNode;
            if (otherNode == null)
            {
                return false;
            }

            return this == otherNode;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Must stay consistent with Equals, which compares only Id.
            return Id == null ? 0 : Id.GetHashCode();
        }
        
        /// <inheritdoc />
        public virtual bool IsExtensionClassNull()
        {
            return true;
        }
        
        /// <inheritdoc />
        protected abstract BaseNode CreateClonedInstance();

        protected virtual bool SetProperty<TProp>(ref TProp storage, TProp value,
            [CallerMemberName] string propertyName = null)
        {
            // Uses object.Equals, so for reference types such as Vector3 and arrays it is
            // reference equality unless those types override Equals.
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;

            return true;
        }

        protected virtual void DisposeIt()
        {
            // Children are disposed before the list is cleared, so a disposed node no longer owns
            // any children.
            ChildrenList.ForEach(x => { x.Dispose(); });
            ChildrenList.Clear();
        }
        
        protected virtual void SetParentId(string parentId)
        {
            // Children (ModelNodes) has to have this value set while
            // adding themselves to ChildList here; default does nothing
        }

        /// <summary>
        /// Adds before notifying; if ChildAdded throws, the child stays in the list even though
        /// false is returned.
        /// </summary>
        internal virtual bool TryAddChild(BaseNode baseNode)
        {
            try
            {
                ChildrenList.Add(baseNode);
                ChildAdded(baseNode);

                return true;
            }
            catch (Exception exc)
            {
                Logger.Instance.Fatal("Could not update added child:", exc);

                return false;
            }
        }

        internal virtual bool TryRemoveChild(BaseNode baseNode)
        {
            bool status;

            try
            {
                status = ChildrenList.Remove(baseNode);

                // ChildRemoved fires only when Remove found the node, so removing an absent node
                // is silent and returns false.
                if (status)
                {
                    // Only notify if was removed
                    ChildRemoved(baseNode);
                }
            }
            catch (Exception exc)
            {
                Logger.Instance.Fatal("Could not update removed child:", exc);

                status = false;
            }

            return status;
        }

        internal virtual bool CopyDataWithChildren(BaseNode baseNode, bool copyChildrenId)
        {
            if (baseNode == null)
            {
                return false;
            }

            // Type is copied too, so the target takes the source node type regardless of what its
            // constructor set.
            baseNode.Name = Name;
            baseNode.Type = Type;
            baseNode.FileName = FileName;
            baseNode.Order = Order;

            if (!ChildrenList.IsNullOrEmpty())
            {
                // Children are cloned rather than shared, so the copy owns an independent subtree;
                // each gets the target's Id as parent before being added.
                foreach (var childItem in CloneChildren(ChildrenList, copyChildrenId))
                {
                    // Parent id is set before the add so the child already points to the new
                    // parent when ChildAdded runs.
                    childItem.SetParentId(baseNode.Id);
                    // The add result is ignored; a child refused by the target (for example a
                    // non-model in an assembly) is silently dropped.
                    baseNode.TryAddChild(childItem);
                }
            }

            return true;
        }

        /// <summary>
        /// Clones all inner Children from and place inside new Enumerable
        /// </summary>
        /// <param name="ChildrenToClone">Children to clone</param>
        /// <param name="copyChildrenId">Flag to copy Children Ids</param>
        /// <returns>All inner Children clones</returns>
        private IEnumerable<BaseNode> CloneChildren(IEnumerable<BaseNode> ChildrenToClone, bool copyChildrenId)
        {
            var newChildren = new ConcurrentList<BaseNode>();

            foreach (var baseNode in ChildrenToClone)
            {
                // Recursive: CloneIt copies the child's own children too, so the whole subtree is
                // duplicated; it may return null on failure.
                var clonedBaseNode = baseNode.CloneIt();
                if (copyChildrenId)
                {
                    // Only direct children get their Id restored here; deeper descendants are
                    // cloned through CopyData and keep fresh Ids.
                    clonedBaseNode.Id = baseNode.Id;
                }
                newChildren.Add(clonedBaseNode);
            }

            return newChildren;
        }

        /// <summary>
        /// Invokes real node cloning (creates new instance of this BaseNode
        /// and copies all its data in it.)
        /// </summary>
        /// <returns>New instance of this BaseNode</returns>
        private BaseNode CloneIt()
        {
            // Holds the CopyData result, so false means the copy did not complete, not that an
            // error flag is set.
            bool cloneErr = false;
            BaseNode clonedNode = null;

            try
            {
                clonedNode = CreateClonedInstance();
                // Records the source Id so MapClonedIds can later build the new-to-source map.
                clonedNode.clonedFromId = id;

                cloneErr = CopyData(clonedNode);
            }
            catch
            {
                cloneErr = false;
            }
            finally
            {
                try
                {
                    // A partly copied clone is disposed and null returned, so callers never
                    // receive a half-filled node; errors in Dispose are swallowed.
                    if (!cloneErr && clonedNode != null)
                    {
                        clonedNode.Dispose();
                        clonedNode = null;
                    }
                }
                catch { }
            }

            return clonedNode;
        }

        /// <summary>
        /// Map all cloned nodes Ids
        /// </summary>
        /// <returns>Map all cloned nodes Ids</returns>
        private IReadOnlyDictionary<string, string> MapClonedIds()
        {
            // Key is the new Id, value is the source Id; e.g. cloning node A with child B gives
            // {A': A, B': B}.
            var nodeMapIds = new Dictionary<string, string>();

            Action<BaseNode> insertIntoNodeMapIds = delegate (BaseNode baseNode)
            {
                // Only nodes still carrying a cloned-from Id are mapped; the field is cleared
                // afterwards so a second mapping pass adds nothing.
                if (!string.IsNullOrWhiteSpace(baseNode.clonedFromId))
                {
                    // Dictionary.Add throws on a duplicate new Id, which would make Clone fail and
                    // return null.
                    nodeMapIds.Add(baseNode.id, baseNode.clonedFromId);
                    baseNode.clonedFromId = null;
                }
            };

            // Declared first and assigned after so the delegate can call itself to walk the
            // subtree depth-first.
            Action<BaseNode> fillChildrenMapIds = null;
            fillChildrenMapIds = delegate (BaseNode baseNode)
            {
                if (!baseNode.Children.IsNullOrEmpty())
                {
                    foreach (var baseNodeChild in baseNode.Children)
                    {
                        insertIntoNodeMapIds(baseNodeChild);
                        fillChildrenMapIds(baseNodeChild);
                    }
                }
            };

            insertIntoNodeMapIds(this);
            fillChildrenMapIds(this);

            return nodeMapIds;
        }
    }
}
