using Newtonsoft.Json;
using System.Collections.Generic;

namespace TrayData
{
    public class TrayItem
    {
        /// <summary>
        /// Holds one entry per point, where -1 means that point has no support.
        /// </summary>
        public IList<int> SupportInds; // Per point. -1 if not supported
        public string ItemName { get; set; }
        public string Id { get; set; }
        public int SerialNum { get; set; }
        public IList<string> FilePath { get; set; } // Each includes paths of all subElements.
        public IList<string> compId { get; set; }   // Holds all the IDs of a given STL.

        /// <summary>
        /// A jagged array, with no fixed dimensions enforced here.
        /// </summary>
        public float[][] Matrix { get; set; }
        
        /// <summary>
        /// If true, this tray item is part of a 3D packing assembly and will draw it's bounding 
        /// box and include his mesh as part of the assembly packing's final mesh.
        /// In case of two items packed on one floor, they can have the same matrix values.
        /// In this case, this property will mark the second item to be excluded from ItemsBox.
        /// </summary>
        public bool Inside3DPackingAssembly { get; set; }

        // If not null, this matrix should be used for MIVOVEX. Rest of the system, for example:
        // anchors, supports and collisions would use 'Matrix' property. This property may be set in 
        // angle balancing operation and it is the final matrix for the MIVOVEX.
        public float[][] MIVOVEXMatrix { get; set; }

        // If true then manipulation over this item is prohibited in the RPC server
        public bool IsLocked { get; set; }

        /// <summary>
        /// Gets element ScaleV (if null at 1.0 for all dimensions).
        /// </summary>
        /// <value>
        /// The ScaleV for x,y,z values.
        /// </value>
        public float[] ScaleV { get; set; }

        public ITetraShellParams TetraShellParams { get; set; }
        public IDrainHoleParams[] DrainHoles { get; set; }
        public IHollowParams Hollow { get; set; }
    }
}
