/*
 * Mutable value struct holding one material's identity, volumes, load status, nozzle, bay and tool
 * location, and lot details; being a struct, every assignment copies all of its fields.
 */
namespace FDMStatusTypes.StatusParsing
{
    public struct XmlMaterialInfo
    {
        public string MaterialName;
        public int MaterialID;
        public double VolRemaining;
        public double InitialVolume;

        // Load Status:
        public string Status;
        public string Nozzle;
        public int Index;
        public string BayLocation;
        public string ToolLocation;

        //New Status file management items
        public string MfgLot;
        public int MfgDate;
        public string SerialNumber;

        public double NozzleTemp;
    };
}
