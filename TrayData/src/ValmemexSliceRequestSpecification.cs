/*
 * Valmemex slice request, taking every field and default from SliceReqData.
 */
namespace TrayData
{
    public class ValmemexSliceRequestSpecification : TrayData.SliceReqData
    {
    }
}
