/*
 * Carries the layer-change figures that CmbOperations.GetCmbLayerInfo gathers for one CMB;
 * FlagsCount is the length of layerMaterialCounts, or zero when it is null.
 */
namespace Telnedex.Cmb
{
    public class CmbLayerChangeInfo
    {
        public string cmbPath;
        public ICmbInfo cmbInfo;
        public int maxChangeLayer;
        public double sliceHeight;
        public double zFirstLayer;
        public double zSecondLayer;
        public double zShrink;
        public double firstLayerBeadArea;
        public int[] layerMaterialCounts;

        public int FlagsCount
        {
            get { return layerMaterialCounts != null ? layerMaterialCounts.Length : 0; }
        }
    }
}
