using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.ComponentModel;
using Common.Data.Enums;
using System.Security;
using System.Security.Permissions;
using System.Runtime.Serialization;
using Common.Shared;

namespace Common.Data.Helpers.Resins
{
    [DataContract]
    public class DigitalMaterialResinCombination
    {
        #region Construction
        
        /// <summary>
        /// Default cTor
        /// </summary>
        public DigitalMaterialResinCombination()
        {
            this.DigitalResins = new ConcurrentList<DigitalMaterialResin>();
            this.Resins = new ConcurrentList<MaterialResin>();
            // Ids come from a static counter starting at 10000, so each instance gets a new id,
            // including objects created during deserialization if this constructor runs. The
            // increment is not atomic across threads.
            this.Id = DigitalMaterialResinCombination.idCounter++;
        }

        #endregion // End of construction

        #region Public properties and indexers

        /// <summary>
        /// Gets the digital resins.
        /// </summary>
        public ConcurrentList<DigitalMaterialResin> DigitalResins { get; set; }

        /// <summary>
        /// These are serialized views of the lists, and their setters ignore values, so
        /// deserialization does not refill DigitalResins or Resins through them.
        /// </summary>
        [DataMember(Name="DigitalResins")]
        public IEnumerable<DigitalMaterialResin> DigitalResinsEnumerable { get { return this.DigitalResins; } protected set {} }

        /// <summary>
        /// Gets the resins that combine the dm.
        /// </summary>
        public ConcurrentList<MaterialResin> Resins { get; set; }

        [DataMember(Name="Resins")]
        public IEnumerable<MaterialResin> ResinsEnumerable { get { return this.Resins; } protected set { } }

        #endregion

        #region Public methods
        #endregion

        #region Private methods

        private static int idCounter = 10000;

        #endregion

        [DataMember]
        public int Id { get; private set; }

        [DataMember]
        public string Name
        {
            get
            {
                // Null when there are no base resins.
                if (this.Resins == null ||
                    this.Resins.Count < 1)
                {
                    return null;
                }

                // For example, resins with display names A and B give "DM_A_B". The order follows
                // the Resins list, so reordering it changes the name.
                string logicalName = "DM";

                // Some resins exist tow times with different display name, but the same id.
                // We should have used the description for it, but this name is used to tell
                // for the client if to put is_high_accumulation_dm tag in the slicer_directions.txt
                foreach (MaterialResin r in this.Resins)
                {
                    logicalName += "_" + r.DisplayName;

                }

                return logicalName;
            }
            // The name is always derived; the empty setter exists only so the member can take part
            // in serialization.
            protected set
            { }
        }
    }
}
