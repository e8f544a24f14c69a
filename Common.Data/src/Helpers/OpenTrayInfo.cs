/*
 * Holds the tray file to open, the directory to unpack it into, a list of missing files and a
 * fixed flag, all serialized as a data contract. The parameterless constructor passes empty
 * strings, so both paths start empty, not null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Common.Data.Helpers
{
    [DataContract]
    public class OpenTrayInfo
    {
        public OpenTrayInfo() : this(string.Empty, string.Empty)
        {
        }

        public OpenTrayInfo(string fileName, string dirToUnpack)
        {
            TrayFile = fileName;
            DirToUnpack = dirToUnpack;
            MissingFiles = new List<string>();
            IsTrayFixed = false;
        }

        [DataMember]
        public List<string> MissingFiles { get; set; }

        [DataMember]
        public string TrayFile { get; set; }

        [DataMember]
        public string DirToUnpack { get; set; }

        [DataMember]
        public bool IsTrayFixed { get; set; }
    }
}
