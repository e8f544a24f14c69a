/*
 * Tetra-shell settings held in public fields. Every field is nullable, so each can stay unset.
 */
namespace TrayData
{
    public class ITetraShellParams
    {
        public bool? InvestmentCasting;
        public double? TetraShellLegWidthMM;
        public double? TetraShellLegLengthMM;
        public double? TetraShellShellOffsetMM;
    }
}
