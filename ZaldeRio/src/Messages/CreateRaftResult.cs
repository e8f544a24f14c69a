/*
 * Raft outcome; inherits status and geometry path map from CreateFoundationResult unchanged.
 */
namespace ZaldeRio.Messages
{
    public class CreateRaftResult : CreateFoundationResult
    {
    }
}
