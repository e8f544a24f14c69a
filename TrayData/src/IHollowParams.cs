/*
 * Hollowing settings held in public fields. The lattice spacing and thickness are nullable and
 * stay null when not given.
 */
namespace TrayData
{
    public class IHollowParams
    {
        public double ThicknessMM;
        public string LatticeType;
        public bool KeepOnlyLattice;
        public double? LatticeSpacingMM;
        public double? LatticeThicknessMM;
    }
}
