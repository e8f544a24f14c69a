/*
 * Collects the materialName attribute of each Status/SupportedMaterials/Material element, in
 * document order, and stores the names joined by commas in the printer's Materials string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using FDMStatusTypes.StatusParsing.Utility;

namespace FDMStatusTypes.MultiExtruderStatusFile
{
    /* Used to extract the list of building materials from the ExtractMachineSettings command.
     */
    class MultiExtruderSupportedMaterialsExtractor
    {
        public static void updateStatusItem(MultiExtruderPrinterStatusItem psi, XmlDocument statusXml)
        {
            List<string> printerMaterials = new List<string>();

            //could be empty
            XmlNodeList materials = statusXml.SelectNodes("Status/SupportedMaterials/Material");

            foreach (XmlNode material in materials)
            {
                printerMaterials.Add(material.Attributes["materialName"].Value);
            }

            // With no matching elements the printer's Materials becomes an empty string.
            psi.Printer.Materials = String.Join(",", printerMaterials);
        }
    }
}
