/*
 * A result type with no added members, so it has the same shape as CreateFoundationResult.
 */
namespace ZaldeRio.Messages
{
    public class CreateSkirtResult : CreateFoundationResult
    {
    }
}
