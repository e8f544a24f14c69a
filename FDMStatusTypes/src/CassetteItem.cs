/*
 * Holds one cassette's slot, status and material details, with its material role fixed at
 * construction from slot and cassette count. ValidateStatus aligns status and dates with whether a
 * name is present.
 */
using System;

namespace FDMStatusTypes
{
    public class CassetteItem
    {
        public CassetteItem() { }

        public CassetteItem(int spool, CassetteStatus status, int numCassettes)
        {
            Spool = spool;
            Status = status;
            // && binds before ||: with 2 cassettes only spool 1 is support, with 4 every spool
            // above 1 is; e.g. 4 cassettes, spool 2 gives Support, spool 0 gives Model, and other
            // counts give Model.
            if (numCassettes == 2 && spool == 1 || numCassettes == 4 && spool > 1)
            {
                MaterialType = MaterialTypes.Support;
                return;
            }
            MaterialType = MaterialTypes.Model;
        }

        public bool IsEmpty
        {
            get
            {
                return string.IsNullOrEmpty(Name);
            }
        }

        public int Spool { get; set; }

        public MaterialTypes MaterialType { get; set; }

        public CassetteStatus Status { get; set; }

        public string? Name { get; set; }

        public double? InitialMaterial { get; set; }

        public double? RemainingMaterial { get; set; }

        public DateTime? ManufacDate { get; set; }

        public string? ManufacLot { get; set; }

        public string? SerialNumber { get; set; }

        public DateTime? FirstUsageDate { get; set; }

        public void ValidateStatus()
        {
            // Runs before the NotLoaded check, so a nameless Active cassette is demoted and has
            // its dates cleared in one call.
            if (Status == CassetteStatus.Active || Status == CassetteStatus.Loaded || Status == CassetteStatus.Idle)
            {
                if (string.IsNullOrEmpty(Name))
                {
                    Status = CassetteStatus.NotLoaded;
                }
            }
            if (Status == CassetteStatus.NotLoaded)
            {
                ManufacDate = null;
                FirstUsageDate = null;
            }
        }

        public CassetteItem DeepCopy()
        {
            // Every field is a value type or a string, so the memberwise copy shares no mutable
            // state.
            return (CassetteItem)MemberwiseClone();
        }
    }
}
