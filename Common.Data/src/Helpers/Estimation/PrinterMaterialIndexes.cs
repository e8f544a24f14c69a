/*
 * Parses comma-separated cartridge names and distribution values for material and support into
 * arrays, alongside the two channel counts. An empty material-name string means no data.
 */
using System;
using System.Globalization;

namespace Common.Data.Helpers.Estimation
{
    public class PrinterMaterialIndexes
    {
        public PrinterMaterialIndexes()
            : this(string.Empty, string.Empty, string.Empty, string.Empty, -1, -1)
        {
        }

        public PrinterMaterialIndexes(string materialCartridgeDisplayNames, string materialCartridgeDistributions, 
                                        string supportCartridgeDisplayNames, string supportCartridgeDistributions,
                                        int numberOfMaterialChannels, int numberOfSupportChannels)
        {
            // An empty material-name string selects the no-data state whatever the other arguments
            // hold: every array is empty and both counts are -1. The parameterless constructor
            // always lands here.
            if (materialCartridgeDisplayNames == string.Empty)
            {
                MaterialCartridgeDisplayNames = new string[0];
                MaterialCartridgeDistributions = new float[0];
                SupportCartridgeDisplayNames = new string[0];
                SupportCartridgeDistributions = new float[0];
                NumberOfMaterialChannels = -1;
                NumberOfSupportChannels = -1;
            }
            else
            {
                NumberOfMaterialChannels = numberOfMaterialChannels;
                NumberOfSupportChannels = numberOfSupportChannels;
                MaterialCartridgeDisplayNames = materialCartridgeDisplayNames.Split(',');

                // When a distribution string is empty, its array is left null rather than empty. A
                // null string throws here.
                if (materialCartridgeDistributions.Length > 0)
                {
                    // With the invariant culture, "0.5,0.5" parses as 0.5 and 0.5 whatever the
                    // machine's decimal separator; a non-numeric entry throws FormatException.
                    MaterialCartridgeDistributions = Array.ConvertAll(materialCartridgeDistributions.Split(','), s => float.Parse(s, CultureInfo.InvariantCulture));
                }

                // An empty support string still splits into a one-element array holding an empty
                // string.
                SupportCartridgeDisplayNames = supportCartridgeDisplayNames.Split(',');

                if (supportCartridgeDistributions.Length > 0)
                {
                    SupportCartridgeDistributions = Array.ConvertAll(supportCartridgeDistributions.Split(','), s => float.Parse(s, CultureInfo.InvariantCulture));
                }
            }
        }

        public string[] MaterialCartridgeDisplayNames { get; set; }
        public float[] MaterialCartridgeDistributions { get; set; }
        public string[] SupportCartridgeDisplayNames { get; set; }
        public float[] SupportCartridgeDistributions { get; set; }
        public int NumberOfMaterialChannels { get; set; }
        public int NumberOfSupportChannels { get; set; }
    }

}
