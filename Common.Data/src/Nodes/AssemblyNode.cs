/*
 * Represents an assembly, a tray item whose children may only be ModelNode instances. Adds and
 * removes are filtered here before the BaseNode list logic runs. Cloning creates a blank
 * AssemblyNode with a new Id, and the TrayItemNode and BaseNode copy steps then fill it with data
 * and cloned child models.
 */
using System.Runtime.Serialization;
using Common.Data.Enums;

namespace Common.Data.Nodes
{
    [DataContract]
    public class AssemblyNode : TrayItemNode
    {
        /// <summary />
        public AssemblyNode() : this((string) null) { }
        
        /// <summary />
        /// <param name="assemblyId">
        /// Node Id;
        /// Auto generated when NULL or WhiteSpace
        /// </param>
        public AssemblyNode(string assemblyId) : base(assemblyId, eNodeType.Assembly) { }

        /// <inheritdoc />
        public override void ChildAdded(BaseNode baseNode) { }

        /// <inheritdoc />
        public override void ChildRemoved(BaseNode baseNode) { }

        /// <inheritdoc />
        protected override BaseNode CreateClonedInstance()
        {
            return new AssemblyNode();
        }

        /// <inheritdoc />
        internal override bool TryAddChild(BaseNode baseNode)
        {
            // Other node types are refused with false and never reach the list or ChildAdded.
            if (!(baseNode is ModelNode))
            {
                return false;
            }
            return base.TryAddChild(baseNode);
        }

        /// <inheritdoc />
        internal override bool TryRemoveChild(BaseNode baseNode)
        {
            // A node that is not a model is never removed and gives false, even if the list holds
            // it.
            if (!(baseNode is ModelNode))
            {
                return false;
            }
            return base.TryRemoveChild(baseNode);
        }

        /// <inheritdoc />
        internal override bool CopyDataWithChildren(BaseNode baseNode, bool copyChildrenId)
        {
            // Targets that are not an AssemblyNode are refused; the base chain copies the fields
            // and clones each child, which gets a new Id unless copyChildrenId is set.
            AssemblyNode assemblyNode = baseNode as AssemblyNode;
            if (assemblyNode == null)
            {
                return false;
            }

            if (!base.CopyDataWithChildren(assemblyNode, copyChildrenId))
            {
                return false;
            }

            return true;
        }
    }
}
