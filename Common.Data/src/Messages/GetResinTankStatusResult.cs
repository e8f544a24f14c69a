/*
 * Reply listing resin tanks in the body member resinTanks; the constructor starts with an empty
 * list, not null.
 */
using Common.Data.Helpers.General;
using System.Collections.Generic;
using System.ServiceModel;

namespace Common.Data.Messages
{
    [MessageContract]
    public class GetResinTankStatusResult
    {
        public GetResinTankStatusResult()
        {
            ResinsTanks = new List<ResinTank>();
        }

        [MessageBodyMember(Name = "resinTanks")]
        public List<ResinTank> ResinsTanks { get; set; }
    }
}
