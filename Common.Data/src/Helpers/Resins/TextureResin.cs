/*
 * Texture resin numbered from its own static counter, with first id 2, and a CoreResin that starts
 * null.
 */
using Common.Data.Enums;
using System.Runtime.Serialization;

namespace Common.Data.Helpers.Resins
{
    [DataContract]
    public class TextureResin : BaseResin
    {
        static int idCounter = 1;
        public TextureResin()
            : base(++idCounter, eResinType.Texture)
        {
        }

        [DataMember]
        public BaseResin CoreResin { get; internal set; }
    }
}
