/*
 * Creates one validator for MessageType messages and keeps it in a static field.
 */
using AlveRia.Protobuf;
using Telnedex.Model;

namespace Peldenor.Types.Protobuf
{
  public partial class FdmBuildServiceMessageValidator : MessageValidator<MessageType>
    {
        static FdmBuildServiceMessageValidator instance;
        /// <summary>
        /// The runtime runs this once, before the type is first used.
        /// </summary>
        static FdmBuildServiceMessageValidator()
        {
            instance = new FdmBuildServiceMessageValidator();
        }

    }
}
