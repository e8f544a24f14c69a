/*
 * Data contract for one resin tank's state: current and maximum grams, whether it is in place, its
 * type, names, color, order and a running-out flag with minutes.
 */
using System;
using System.Runtime.Serialization;
using Common.Data.Enums;

namespace Common.Data.Helpers.General
{
    [DataContract]
    public class ResinTank
    {
        public ResinTank()
        {
            this.IsRunningOut = false;
            // A new tank starts as not running out, with -1 as its initial minutes value.
            this.RunningOutInMinutes = -1;
        }

       [DataMember]
        public int QuantityInGrams { get; set; }
        [DataMember]
        public int MaxQuantityInGrams { get; set; }
        [DataMember]
        public bool IsInPlace { get; set; }
        [DataMember]
        public eTankType Type { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string DisplayName { get; set; }
        [DataMember]
        public RGBAColor Color { get; set; }
        [DataMember]
        public byte Order { get; set; }
        [DataMember]
        public bool IsRunningOut { get; set; }
        [DataMember]
        public double RunningOutInMinutes { get; set; }
    }
}
