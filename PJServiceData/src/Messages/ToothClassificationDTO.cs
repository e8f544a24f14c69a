/*
 * Turns tooth classification data into result messages. ToothClassification holds a shell id, a
 * local center and a ToothClassName derived from an integer TrayObjectsClassification code.
 * ToothClassificationDTO keeps only the id and class. DentureClassificationResult takes the
 * classifications and a tray description and builds three lists once, in its constructor: denture
 * base model ids, invalid model ids and tooth DTOs.
 */
using System.Collections.Generic;
using System.Linq;
using OpenTK;
using PJService.Data.Nodes;

namespace PJService.Data.Messages
{
    public class ToothClassificationDTO
    {
        /// <summary>
        /// Built from a default ToothClassification, so ModelId is "" and Class is Molar.
        /// </summary>
        public ToothClassificationDTO() : this(new ToothClassification())
        {
        }

        public ToothClassificationDTO(ToothClassification toothClassification)
        {
            ModelId = toothClassification.ShellId;
            Class = toothClassification.ClassName;
        }

        public string ModelId { get; set; }
        public ToothClassName Class { get; set; }
    }

    public class ToothClassification
    {
        public ToothClassification() : this("", new Vector3(), 0)
        {
        }
        
        /// <summary>
        /// LocalCenter keeps the default Vector3, the zero vector, and the class is always Molar.
        /// </summary>
        public ToothClassification(string sId)
        {
            ShellId = sId;
            ClassName = ToothClassName.Molar;
        }
        
        public ToothClassification(string sId, Vector3 cen_point, int tClass)
        {
            ShellId = sId;
            LocalCenter = cen_point;
            ClassName = ToothClassName.Molar;

            // Only the Incisor, Canine and Bridge codes change the class; any other integer keeps
            // the Molar set just above.
            switch (tClass)
            {
                case (int)TrayObjectsClassification.Incisor:
                    ClassName = ToothClassName.Incisor;
                    break;
                case (int)TrayObjectsClassification.Canine:
                    ClassName = ToothClassName.Canine;
                    break;
                case (int)TrayObjectsClassification.Bridge:
                    ClassName = ToothClassName.Bridge;
                    break;
            }
        }

        public ToothClassification(float x, float y, float z, int tClass)
        {
            ShellId = "";
            LocalCenter = new Vector3(x, y, z);
            ClassName = ToothClassName.Molar;

            switch (tClass)
            {
                case (int)TrayObjectsClassification.Incisor:
                    ClassName = ToothClassName.Incisor;
                    break;
                case (int)TrayObjectsClassification.Canine:
                    ClassName = ToothClassName.Canine;
                    break;
                case (int)TrayObjectsClassification.Bridge:
                    ClassName = ToothClassName.Bridge;
                    break;
            }
        }

        public string ShellId { get; set; }
        public Vector3 LocalCenter { get; set; }
        public ToothClassName ClassName { get; set; }
    }

    public class DentureClassificationResult
    {
        public DentureClassificationResult() : this(new List<DentureClassification>(), new TrayDescription())
        {
        }
        
        /// <summary>
        /// Example: an item whose leaves are A (classified) and B (valid, unclassified) yields B,
        /// while an item whose leaves are all classified or invalid contributes nothing.
        /// </summary>
        public DentureClassificationResult(List<DentureClassification> dentureClassifications, TrayDescription trayDescription)
        {
            // Find the Id of the first valid, unclassified leaf of each tray item (its denture base model).
            DentureBaseModelIds = trayDescription.TrayItems
                .Select(trayItem => TrayItemUtilities.GetLeaves(trayItem)
                    .FirstOrDefault(leafTrayItem => !dentureClassifications.Any(
                        dentureClassification => dentureClassification.Classifications.Any(
                            classification => classification.ShellId == leafTrayItem.Id)) &&
                        leafTrayItem.InvalidReasons.Count <= 0))
                .Where(trayItem => trayItem != null)
                .Select(trayItem => trayItem.Id)
                .ToList();

            // Only each top-level item's own InvalidReasons is checked, and all leaves of such an
            // item are listed, even leaves with no reasons of their own.
            InvalidModelIds = trayDescription.TrayItems
                .Where(trayItem => trayItem.InvalidReasons.Count > 0)
                .SelectMany(trayItem => TrayItemUtilities.GetLeaves(trayItem))
                .Select(trayItem => trayItem.Id)
                .ToList();

            // Classifications from every denture are flattened into one list, in input order.
            ToothClassifications = dentureClassifications
                .SelectMany(dentureClassification => dentureClassification.Classifications)
                .Select(classification => new ToothClassificationDTO(classification))
                .ToList();
        }
        
        /// <summary>
        /// These lists have no setters and are filled only by the constructor.
        /// </summary>
        public List<string> DentureBaseModelIds { get; }
        public List<string> InvalidModelIds { get; }
        public List<ToothClassificationDTO> ToothClassifications { get; }
    }
}
