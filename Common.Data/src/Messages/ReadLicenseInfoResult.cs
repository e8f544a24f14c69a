using Common.Data.Helpers.General;
using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// The body member name "LicenseInfoClass" is the wire name; renaming the property does not
    /// change it.
    /// </summary>
    [MessageContract]
    public class ReadLicenseInfoResult
    {
        // optional - separate here into several message members (each of them is optional and they can be of any type), 
        [MessageBodyMember(Name = "LicenseInfoClass")]
        public LicenseInfoClass licenseInfoClass { get; set; }
    }
}
