using Common.Data.Helpers.General;
using System.ServiceModel;

namespace Common.Data.Messages
{
    // Necessary attribute - mark this message class as message contract:
    [MessageContract]
    public class ReadEmbeddedParametersResult
    {
        // optional - separate here into several message members (each of them is optional and they can be of any type), 
        [MessageBodyMember(Name = "emParams")]
        public EmbeddedParameters EMParameters { get; set; }
    }
}
