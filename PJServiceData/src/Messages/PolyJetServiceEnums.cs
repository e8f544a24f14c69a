/*
 * Bundles seven lookup lists: tray states, material types, coating finishes, grid styles, printer
 * states, tray types and input color profiles. The parameterless constructor starts every list
 * empty. The other constructor stores the given lists as they are, so a null argument leaves that
 * list null and the caller shares the same list objects.
 */
using PJService.Data.Materials;
using System.Collections.Generic;

namespace PJService.Data.Messages
{
    public class PolyJetServiceEnums
    {
        public PolyJetServiceEnums()
        {
            CoatingFinish = new List<EnumDescription>();
            GridStyles = new List<GridStyle>();
            MaterialTypes = new List<EnumDescription>();
            PrinterStates = new List<EnumDescription>();
            TrayStates = new List<EnumDescription>();
            TrayTypes = new List<TrayType>();
            InputColorProfiles = new List<InputColorProfile>();
        }

        /// <summary>
        /// Four arguments share the List&lt;EnumDescription&gt; type, so passing them in the wrong
        /// order still compiles.
        /// </summary>
        public PolyJetServiceEnums(List<EnumDescription> trayStates, List<EnumDescription> materialTypes, List<EnumDescription> coatingFinish, List<GridStyle> gridStyles, List<EnumDescription> printerStates, List<TrayType> trayTypes, List<InputColorProfile> colorInputProfiles)
        {
            TrayStates = trayStates;
            MaterialTypes = materialTypes;
            CoatingFinish = coatingFinish;
            GridStyles = gridStyles;
            PrinterStates = printerStates;
            TrayTypes = trayTypes;
            InputColorProfiles = colorInputProfiles;
        }

        public List<EnumDescription> TrayStates { get; set; }
        public List<EnumDescription> MaterialTypes { get; set; }
        public List<EnumDescription> CoatingFinish { get; set; }
        public List<GridStyle> GridStyles { get; set; }
        public List<EnumDescription> PrinterStates { get; set; }
        public List<TrayType> TrayTypes { get; set; }
        public List<InputColorProfile> InputColorProfiles { get; set; }
    }
}
