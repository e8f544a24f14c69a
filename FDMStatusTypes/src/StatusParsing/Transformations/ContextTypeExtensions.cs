/*
 * Translates ContextType values into the element names used in status XML. A static table maps
 * each name to its type, and the reversed table serves lookups by type. XmlName returns the mapped
 * name, or a supplied fallback for types missing from the table.
 */
using System.Collections.Generic;
using FDMStatusTypes.StatusParsing.Utility;

namespace FDMStatusTypes.StatusParsing.Transformations
{
    public static class ContextTypeExtensions
    {
        #region Static

        private static readonly Dictionary<string, ContextType> XmlNameToContextMapping;
        private static readonly Dictionary<ContextType, string> ContextToXmlNameMapping;
        #endregion
        
        static ContextTypeExtensions()
        {
            XmlNameToContextMapping = new Dictionary<string, ContextType>();
            XmlNameToContextMapping.Add("General", ContextType.General);
            XmlNameToContextMapping.Add("Cassettes", ContextType.Cassette);
            XmlNameToContextMapping.Add("Cassette", ContextType.Spool);
            XmlNameToContextMapping.Add("QueueItem", ContextType.Job);
            XmlNameToContextMapping.Add("Queue", ContextType.Queue);
            XmlNameToContextMapping.Add("MachineStatusCurrentJob", ContextType.CurrentJob);
            XmlNameToContextMapping.Add("MachineStatusPreviousJob", ContextType.PreviousJob);
            XmlNameToContextMapping.Add("Mariner", ContextType.Machine);
            XmlNameToContextMapping.Add("ExtractedStatus", ContextType.Extracted);
            
            // Every type in the table appears once, so the reverse keeps all nine mappings.
            ContextToXmlNameMapping = XmlNameToContextMapping.Reverse();
        }

        /// <summary>
        /// Types absent from the table return objectName unchanged.
        /// </summary>
        public static string XmlName(this ContextType type, string objectName)
        {
            string result;
            if (ContextToXmlNameMapping.TryGetValue(type, out result))
            {
                return result;
            }

            return objectName;
        }

        public static string XmlName(this ContextType type)
        {
            // Falls back to the enum's own name; e.g. Machine maps to "Mariner", while a type
            // missing from the table returns its ToString text.
            return type.XmlName(type.ToString());
        }
    }
}
