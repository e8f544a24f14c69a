/*
 * Bundles a list of requested operations with the rotation, anchor and support settings. All four
 * properties start null until they are assigned or deserialized.
 */
using System.Collections.Generic;

namespace TrayData
{
    public class ComboReqData
    {
        public List<PossibleRequests> RequestsList { get; set; }

        public AutoRotationData AutoRotationData { get; set; }
        public AnchorReqData AnchorReqData { get; set; }
        public SupportReqData SupportReqData { get; set; }
    }
}
