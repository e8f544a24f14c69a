namespace TrayData
{
    public class IDrainHoleParams
    {
        // In object coordinates, i.e. top, middle and bottom of the cylinder.
        public double[] Position;
        public double[] Direction;
        public double RadiusMM;
        public double ForwardCutMM;
        public double ReverseCutMM;
    }
}
