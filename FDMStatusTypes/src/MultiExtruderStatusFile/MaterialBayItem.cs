/*
 * Holds the state of one material bay: its number, status, material identity, amounts and dates.
 * ValidateStatus brings the status in line with whether a Name is set and clears dates for
 * unloaded bays, and DeepCopy returns a memberwise copy.
 */
using System;

namespace FDMStatusTypes.MultiExtruderStatusFile
{
    public class MaterialBayItem
    {
        public MaterialBayItem()
        {
        }

        public MaterialBayItem(int bayNum, MaterialBayStatus status)
        {
            BayNum = bayNum;
            Status = status;
        }

        /// <summary>
        /// A bay counts as empty only when Name is null or empty; MaterialId and Status are not
        /// looked at.
        /// </summary>
        public bool IsEmpty => string.IsNullOrEmpty(Name);

        public int BayNum { get; set; }

        public string MaterialId { get; set; }

        public MaterialTypes MaterialType { get; set; }

        public MaterialBayStatus Status { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public double? InitialMaterial { get; set; }

        public double? RemainingMaterial { get; set; }

        public DateTime? ManufacDate { get; set; }

        public string ManufacLot { get; set; }

        public string SerialNumber { get; set; }

        public DateTime? FirstUsageDate { get; set; }

        public string ColorCode { get; set; }

        public void ValidateStatus()
        {
            // A default or Loaded status with no Name is downgraded to NotLoaded; any other status
            // is left as set, even without a Name.
            if (Status == default(MaterialBayStatus) || Status == MaterialBayStatus.Loaded)
            {
                if (string.IsNullOrEmpty(Name))
                {
                    Status = MaterialBayStatus.NotLoaded;
                }
            }
            // Runs after the downgrade above, so a bay just reset to NotLoaded also loses both
            // dates; lot, serial number and amounts are kept.
            if (Status == MaterialBayStatus.NotLoaded)
            {
                ManufacDate = null;
                FirstUsageDate = null;
            }
        }

        public MaterialBayItem DeepCopy()
        {
            // MemberwiseClone copies each property value into a new object, references as they
            // stand.
            return (MaterialBayItem)MemberwiseClone();
        }
    }
}
