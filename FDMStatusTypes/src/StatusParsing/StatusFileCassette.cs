/*
 * Represents a cassette context whose elements are spools, and works out which model and support
 * materials are in use and how much of each remains. TallyActiveMaterials splits the spool array
 * at its midpoint, treating the first half as model and the second half as support. For each half,
 * GetMatNameFromSpools picks one material name, and GetMaterialVolumeFromSpools sums the
 * remainingMatl of the spools carrying that name.
 */
using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.Transformations;

namespace FDMStatusTypes.StatusParsing
{
    public class StatusFileCassette : StatusFileListObject
    {
        public StatusFileCassette(NamedContext body, IContentParserFactory parserFactory)
            : base(ContextType.Cassette, body, parserFactory, ContextType.Spool)
        {
        }

        public StatusFileObject[] Spools
        {
            get { return Elements; }
        }

        public void TallyActiveMaterials(out string modelMatlName, out double modelMatlVol, out string supportMatlName, out double supportMatlVol)
        {

            //Total up the spools within a cassette as an assumption

            int tTotalSpools = Spools.Length;
            // Integer division: with 5 spools the midpoint is 2, so spools 0-1 are model and 2-4
            // are support. An odd count gives the extra spool to support, and 0 or 1 spool leaves
            // the model range empty, with name "" and volume 0.
            int tHalfSpoolPt = tTotalSpools / 2;
            //Check first half for model spools
            modelMatlName = GetMatNameFromSpools(0, tHalfSpoolPt);
            modelMatlVol = GetMaterialVolumeFromSpools(modelMatlName, 0, tHalfSpoolPt);
            //Check second half for support spools
            supportMatlName = GetMatNameFromSpools(tHalfSpoolPt, tTotalSpools);
            supportMatlVol = GetMaterialVolumeFromSpools(supportMatlName, tHalfSpoolPt, tTotalSpools);
        }

        private double GetMaterialVolumeFromSpools(string modelMatlName, int spoolStart, int spoolEnd)
        {
            double dVol = 0.0;

            // Only spools in the range with positive remaining material and a name equal to the
            // chosen one count: A with 10.5, B with 3 and A with 0 give 10.5 for A.
            for (int i = spoolStart; i < spoolEnd; i++)
            {
                var spoolVol = Spools[i].DoubleValueByName("remainingMatl");
                if (spoolVol > 0.0)
                {
                    if (modelMatlName.Equals(Spools[i].ValueByName("name")))
                        dVol += spoolVol;
                }
            }

            return dVol;
        }

        /// <summary>
        /// Picks the name of the last active spool in the range. Failing that it takes the first
        /// loaded or idle spool, then the first spool's name unless that is "" or "?", and
        /// otherwise returns "". For example, idle A, active B and active C give C.
        /// </summary>
        private string GetMatNameFromSpools(int spoolStart, int spoolEnd)
        {
            string matActive = "";
            string matLoaded = "";
            string matNamePrior = "";

            for (int i = spoolStart; i < spoolEnd; i++)
            {
                string statCur = Spools[i].ValueByName("status").ToLowerInvariant();
                string spoolNameCur = Spools[i].ValueByName("name");

                if (i == spoolStart)
                    matNamePrior = spoolNameCur;

                if (statCur.Equals("active"))
                {
                    matActive = spoolNameCur;
                }
                else if (statCur.Equals("loaded") || statCur.Equals("idle"))
                {
                    if (matLoaded.Equals(""))
                        matLoaded = spoolNameCur;
                }
            }

            if (!matActive.Equals(""))
                return matActive;

            if (!matLoaded.Equals(""))
                return matLoaded;

            if (!matNamePrior.Equals("") && !matNamePrior.Equals("?"))
                return matNamePrior;

            return matActive;
        }

        
    }
}
