using AlveRia.Protobuf;
using NLog;
using Telnedex.Model;

namespace Peldenor.Types.Protobuf
{
    public partial class FdmBuildServiceMessageValidator : MessageValidator<MessageType>
    {
    }
}
