/*
 * Generic holders that pair a tray description with request-specific data, one for each kind of
 * request. SliceInfo leaves both types open. The two slice request classes close it for the Origin
 * and Valmemex tray and slice specifications.
 */
using TrayData;

namespace ZaldeRio.Interfaces
{
    /// <summary>
    /// Unlike the holders below, the request data type here is generic as well, and it is named
    /// RequestData rather than ReqData.
    /// </summary>
    public class IFoundationInfo<TrayDescriptionType, RequestModelType>
    {
        public TrayDescriptionType TrayDescription { get; set; }
        public RequestModelType RequestData { get; set; }
    };

    public class IAnchorPointInfo<TrayDescriptionType>
    {
        public TrayDescriptionType Description { get; set; }
        public AnchorReqData ReqData { get; set; }
    };

    public class IAutoRotationInfo<TrayDescriptonType>
    {
        public TrayDescriptonType Description { get; set; }
        public AutoRotationData ReqData { get; set; }
    };

    public class IComboReqData<TrayDescriptionType>
    {
        public TrayDescriptionType Description { get; set; }
        public ComboReqData ReqData { get; set; }
    };

    public class SliceInfo<TrayDescriptionType, RequestSpecificationType>
    {
        public TrayDescriptionType Description { get; set; }
        public RequestSpecificationType ReqData { get; set; }
    }

    /// <summary>
    /// Fixes the Origin types so that a single concrete type can be named and bound from requests.
    /// </summary>
    public class OriginSliceRequest : SliceInfo<OriginTraySpecification, OriginSliceRequestSpecification>
    {

    }

    /// <summary>
    /// The Valmemex counterpart of OriginSliceRequest.
    /// </summary>
    public class ValmemexSliceRequest : SliceInfo<ValmemexTraySpecification, ValmemexSliceRequestSpecification>
    {

    }

    public class ISupportPointInfo<TrayDescriptionType>
    {
        public TrayDescriptionType Description { get; set; }
        public SupportReqData ReqData { get; set; }
    };


}
