/*
 * Names a denture and holds its per-tooth classifications. The parameterless constructor starts
 * with an empty name and an empty list rather than nulls.
 */
using System.Collections.Generic;

namespace PJService.Data.Messages
{
    public class DentureClassification
    {
        public DentureClassification() : this("", new List<ToothClassification>()) { }
        public DentureClassification(string name, List<ToothClassification> tClassifications)
        {
            Name = name;
            Classifications = tClassifications;
        }

        public string Name { get; set; }
        public List<ToothClassification> Classifications { get; set; }
    }
}
