// Origin printer specific structure
namespace TrayData
{
    public class OriginSliceRequestSpecification : TrayData.SliceReqData
    {
        /// <summary>
        /// The base SliceReqData constructor runs first and sets the slice range and output path.
        /// Here only the merged base layer count is added, starting at 1.
        /// </summary>
        public OriginSliceRequestSpecification()
        {
            MergedBaseLayers = 1;
        }

        public int MergedBaseLayers { get; set; }
    };
}
