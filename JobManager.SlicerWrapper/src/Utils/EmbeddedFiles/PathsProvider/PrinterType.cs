/*
 * Maps printer model names to fixed integer ids.
 */
namespace JobManager.SlicerWrapper.Utils.EmbeddedFiles.PathsProvider {
    /// <summary>
    /// Every member has an explicit value, so reordering members leaves the ids unchanged. The ids
    /// are not contiguous, so casting an arbitrary int can give a value that matches no member, and
    /// Enum.IsDefined can check for that.
    /// </summary>
    public enum PrinterType {
        J55 = 2635,
        J55Dental = 2631,
        J55Dental4Kg = 2830,
        J55Dap = 2637,
        J3Dental = 2733,
        J55Gen = 2632,
        J35Gen = 2732,
        J55Medical = 2636,
        ArbelPro = 2731,
        ArbelPrime = 2730,
        J55Prime = 2633,

        J700Dental = 2279,
        J720Dental = 2261,
        J735 = 2258,
        J750 = 2257,
        J750DigitalAnatomy = 2290,
        J826 = 8260,
        J835 = 8350,
        J850 = 2280,
        J8503DFashion = 8490,
        J850TechStyle = 8460,
        J850Pro = 2282,
        J850Core = 8504,
        J850DigitalAnatomy = 8283,
        Fenletor260 = 2083,
        Fenletor350 = 2073,
        Fenletor500 = 2063,
        Fenletor1000 = 2100,
        J4100 = 4100,
        J750BioMimics = 2269,

        Fenletor30Prime = 2017,
        Fenletor30Pro = 2016,
        Fenletor30V3Prime = 2010,
        Fenletor30V3Pro = 2002,
        Fenletor30V3Standard = 2000,
        Fenletor30DentalPrime = 2015,
    }
}
