/*
 * Holds the material ids for a reference material and for the cyan, magenta, yellow, black and
 * white channels, plus the name of a color source file. The parameterless constructor leaves every
 * id at 0 and the file name null.
 */
namespace PJService.Data.Materials
{
    public class PantoneData
    {
        public PantoneData() { }
        /// <summary>
        /// Arguments map in order to the reference, cyan, magenta, yellow, black and white ids.
        /// Here "b" means black.
        /// </summary>
        public PantoneData(int refMaterialId, int cMaterialId, int mMaterialId, int yMaterialId, int bMaterialId, int wMaterialId, string pantoneSourceFile)
        {
            RefConfigurationsMaterialId = refMaterialId;
            CyanMaterialId = cMaterialId;
            MagentaMaterialId = mMaterialId;
            YellowMaterialId = yMaterialId;
            BlackMaterialId = bMaterialId;
            WhiteMaterialId = wMaterialId;
            PantoneSourceFile = pantoneSourceFile;
        }

        public int RefConfigurationsMaterialId { get; set; }
        public int CyanMaterialId { get; set; }
        public int MagentaMaterialId { get; set; }
        public int YellowMaterialId { get; set; }
        public int BlackMaterialId { get; set; }
        public int WhiteMaterialId { get; set; }
        public string PantoneSourceFile { get; set; }
    }
}
