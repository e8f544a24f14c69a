/*
 * A concurrent list of digital-material combinations that keeps three lookup dictionaries in step
 * with its contents: from each digital resin to its combination's base resins, by resin id, and by
 * resin name. The list's add, remove and clear hooks update the dictionaries, so lookups see only
 * what went through the list. When one dictionary step fails for a resin, the hook undoes that
 * resin's earlier steps and throws. Combinations with null or empty digital or base resin lists
 * are stored in the list but never indexed.
 */
using Common.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using Common.Data.Enums;
using System.Security;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace Common.Data.Helpers.Resins
{
    [DataContract]
    public class DigitalMaterialResinList : ConcurrentList<DigitalMaterialResinCombination>
    {
        /// <summary>
        /// Maps each indexed digital resin to the Resins list of the combination it came from.
        /// </summary>
        private ConcurrentDictionaryExtension<DigitalMaterialResin, ConcurrentList<MaterialResin>> digitalResins;
        /// <summary>
        /// Ids must be unique across all indexed combinations; a repeated id makes OnItemAdded
        /// throw.
        /// </summary>
        private ConcurrentDictionaryExtension<int, DigitalMaterialResin> digitalResinsById;
        /// <summary>
        /// Names must be unique in the same way; a repeated name also makes OnItemAdded throw.
        /// </summary>
        private ConcurrentDictionaryExtension<string, DigitalMaterialResin> digitalResinsByName;

        #region Construction
        public DigitalMaterialResinList()
            : base()
        {
            digitalResins = new ConcurrentDictionaryExtension<DigitalMaterialResin, ConcurrentList<MaterialResin>>();
            digitalResinsById = new ConcurrentDictionaryExtension<int, DigitalMaterialResin>();
            digitalResinsByName = new ConcurrentDictionaryExtension<string, DigitalMaterialResin>();
        }
        #endregion

        #region Public properties and indexers

        /// <summary>
        /// Returns the base resins recorded for this digital resin when its combination was added.
        /// </summary>
        public IEnumerable<MaterialResin> this[DigitalMaterialResin digitalMaterialResin]
        {
            get { return digitalResins[digitalMaterialResin]; }
        }

        /// <summary>
        /// Return al DigitalMaterialResin as readonly
        /// </summary>
        /// <returns></returns>
        public IEnumerable<DigitalMaterialResin> AllDigitalResin()
        {
            // Flattens the digital resins of every combination in list order; unlike the
            // dictionaries, this also includes combinations skipped for indexing because a resin
            // list was empty.
            return this.SelectMany(x => x.DigitalResins);
        }

        /// <summary>
        /// Getter for DigitalMaterialResin
        /// </summary>
        /// <param name="digitalResinId"></param>
        /// <returns></returns>
        public DigitalMaterialResin GetDigitalMaterialById(int digitalResinId)
        {
            // Finds only resins indexed by OnItemAdded; what an unknown id returns depends on the
            // dictionary's indexer.
            return digitalResinsById[digitalResinId];
        }

        /// <summary>
        /// Getter for DigitalMaterialResin by name
        /// </summary>
        /// <param name="digitalResinName"></param>
        /// <returns></returns>
        public DigitalMaterialResin GetDigitalMaterialByName(string digitalResinName)
        {
            // Finds only resins indexed by OnItemAdded, keyed by their Name at the time they were
            // added.
            return digitalResinsByName[digitalResinName];
        }
        #endregion

        #region Public methods
        #endregion

        #region Private methods
        #endregion

        #region Protect methods

        /// <summary>
        /// The base hook runs first, then each digital resin of the item is indexed.
        /// </summary>
        protected override void OnItemAdded(DigitalMaterialResinCombination item)
        {
            base.OnItemAdded(item);

            // For example, a combination with two digital resins and no base resins is kept in the
            // list but gets no dictionary entries.
            if ((item != null) && (!item.DigitalResins.IsNullOrEmpty()) && (!item.Resins.IsNullOrEmpty()))
            {
                foreach (DigitalMaterialResin digitalResin in item.DigitalResins)
                {
                    // The by-resin map is filled first, so a failure here needs no rollback for
                    // this resin.
                    if (!digitalResins.TryAdd(digitalResin, item.Resins))
                    {
                        throw new ArgumentException("Could not add digital material resin to base material dictionary.");
                    }
                    // On a repeated id, the by-resin entry just added is taken back before
                    // throwing.
                    if (!digitalResinsById.TryAdd(digitalResin.Id, digitalResin))
                    {
                        ConcurrentList<MaterialResin> tempValue;
                        digitalResins.TryRemove(digitalResin, out tempValue);
                        throw new ArgumentException("Could not add digital material resin to digital resins id dictionary.");
                    }
                    // On a repeated name, both entries added for this resin are taken back before
                    // throwing.
                    if (!digitalResinsByName.TryAdd(digitalResin.Name, digitalResin))
                    {
                        ConcurrentList<MaterialResin> tempValue;
                        digitalResins.TryRemove(digitalResin, out tempValue);

                        DigitalMaterialResin tempResin;
                        digitalResinsById.TryRemove(digitalResin.Id, out tempResin);
                        throw new ArgumentException("Could not add digital material resin to digital resins name dictionary.");
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same guard as OnItemAdded, so an item that was not indexed on add is not looked
        /// up on remove.
        /// </summary>
        protected override void OnItemRemoved(DigitalMaterialResinCombination item)
        {
            base.OnItemRemoved(item);

            if ((item != null) && (!item.DigitalResins.IsNullOrEmpty()) && (!item.Resins.IsNullOrEmpty()))
            {
                foreach (DigitalMaterialResin digitalResin in item.DigitalResins)
                {
                    ConcurrentList<MaterialResin> resin;
                    // Removal follows the order of adding; a resin missing from the first map
                    // throws before anything changes for it.
                    if (!digitalResins.TryRemove(digitalResin, out resin))
                    {
                        throw new ArgumentException("Could not remove digital material resin from the dictionary.");
                    }

                    DigitalMaterialResin resinInformation;
                    // If the id entry cannot be removed, the by-resin entry is put back, leaving
                    // this resin as it was.
                    if (!digitalResinsById.TryRemove(digitalResin.Id, out resinInformation))
                    {
                        digitalResins.TryAdd(digitalResin, resin);
                        throw new ArgumentException("Could not remove digital material resin from the names dictionary.");
                    }

                    // If the name entry cannot be removed, both earlier entries are restored
                    // before throwing.
                    if (!digitalResinsByName.TryRemove(digitalResin.Name, out resinInformation))
                    {
                        digitalResins.TryAdd(digitalResin, resin);
                        digitalResinsById.TryAdd(digitalResin.Id, digitalResin);
                        throw new ArgumentException("Could not remove digital material resin from the IDs dictionary.");
                    }
                }
            }
        }

        /// <summary>
        /// Clearing the list empties all three dictionaries together, after the base hook runs.
        /// </summary>
        protected override void OnListCleared()
        {
            base.OnListCleared();

            digitalResins.Clear();
            digitalResinsById.Clear();
            digitalResinsByName.Clear();
        }
        #endregion
    }
}
