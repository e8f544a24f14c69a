/*
 * Groups digital and regular resins into a combination that takes a sequential Id from a shared
 * counter and derives its Name from the sorted display names of Resins.
 */
using System.Collections.Generic;
using System.Linq;

namespace PJService.Data.Materials
{
    public class DigitalMaterialCombination
    {
        /// <summary>
        /// Each constructor call takes the current value and then increments it, so the first
        /// instance gets 10000 and the second gets 10001.
        /// </summary>
        private static int idCounter = 10000;

        public DigitalMaterialCombination()
        {
            DigitalResins = new List<Material>();
            Resins = new List<Material>();
            Id = idCounter++;
        }

        public List<Material> DigitalResins { get; set; }
        public List<Material> Resins { get; set; }
        public int Id { get; private set; }
        public string Name
        {
            get
            {
                // A null or empty Resins list gives a null Name. For example, resins shown as "B"
                // and "A" give "DM_A_B".
                if (Resins == null || Resins.Count() < 1) return null;
                string digitalMaterialName = "DM";
                foreach (Material m in Resins.OrderBy(x => x.DisplayName))
                {
                    digitalMaterialName = digitalMaterialName + "_" + m.DisplayName;
                }
                return digitalMaterialName;
            }
            // Assigned values are discarded, so Name is always computed from Resins.
            protected set { }
        }
    }
}
